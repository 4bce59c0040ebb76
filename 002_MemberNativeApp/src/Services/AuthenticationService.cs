using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Autofac;
using Member.NativeApp.Constants;
using Member.NativeApp.Exceptions;
using Member.NativeApp.Models;
using Member.NativeApp.RestClient;
using Member.NativeApp.Views;
using Newtonsoft.Json;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using SELREBEX.Foundation.Member.DataContracts.Account;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Member.NativeApp.Services
{
    /// <summary>
    /// Signs the member in. The server answers a sign-in with the session token in the
    /// X-Auth-Token header (and as the AuthCookieName cookie, which the client's cookie container
    /// keeps); SetAuthHeader stores it and sends it as the Authorization header on later calls.
    /// </summary>
    public static class AuthenticationService
    {
        public const string AuthCookieName = "MemberAuth";

        private const string TokenHeader = "X-Auth-Token";
        private const string AuthorizationHeader = "Authorization";

        public static void SetAuthHeader(HttpResponseMessage response)
        {
            if (response?.Headers.TryGetValues(TokenHeader, out var values) != true)
            {
                return;
            }

            var token = values.First();
            App.Container.Resolve<ITokenProvider>().SetToken(token);
            UseToken(token);
        }

        private static void UseToken(string token)
        {
            var client = App.Container.Resolve<IRestClient>();
            client.RemoveHeader(AuthorizationHeader);
            client.AddHeader(AuthorizationHeader, "Bearer " + token);
        }

        public static Task<LoginResponseModel> LoginAndSetHeader(string userName, string password)
        {
            return PostLogin(UrlConstants.Account.Login, new LoginRequestModel { UserName = userName, Password = password });
        }

        /// <summary>
        /// Biometric sign-in: the profile of the saved username, sent with the token kept from
        /// the last sign-in on this device. A refusal is an AuthWithToucIDException.
        /// </summary>
        public static async Task<LoginResponseModel> RetrieveProfile(string username)
        {
            try
            {
                UseToken(await App.Container.Resolve<ITokenProvider>().GetToken());
                return await PostLogin(UrlConstants.Account.RetrieveProfile, new LoginRequestModel { UserName = username });
            }
            catch (Exception exception)
            {
                ErrorHandlerService.ShowExceptionStackTrace(exception);
                throw new AuthWithToucIDException();
            }
        }

        /// <summary>
        /// Keeps the username for biometric sign-in, starts the session and opens home, or first
        /// the biometric set-up page when the device has a sensor that is not yet turned on.
        /// </summary>
        public static async Task SuccessLoginActionAsync(string user, string password, bool skipBiometricSetup)
        {
            Preferences.Set(UserSettingsConstants.Username, user);
            SessionManager.Instance.ExtendSession();

            Page page = new HomePage();
            var biometricEnabled = Preferences.Get(UserSettingsConstants.IsTouchIDEnabled, false) || Preferences.Get(UserSettingsConstants.IsFaceIDEnabled, false);
            if (!skipBiometricSetup && !biometricEnabled && await CrossFingerprint.Current.IsAvailableAsync(false))
            {
                var type = await CrossFingerprint.Current.GetAuthenticationTypeAsync();
                page = type == AuthenticationType.Face ? (Page)new SetupFaceIDPage() : new SetupTouchIDPage();
            }

            await Application.Current.MainPage.Navigation.PushAsync(page);
        }

        private static async Task<LoginResponseModel> PostLogin(string address, LoginRequestModel request)
        {
            var response = await App.Container.Resolve<IRestClient>().PostAsync(address, request);
            return JsonConvert.DeserializeObject<LoginResponseModel>(await response.Content.ReadAsStringAsync());
        }
    }
}
