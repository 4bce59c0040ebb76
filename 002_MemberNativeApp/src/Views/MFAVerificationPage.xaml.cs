/*
 * A security-code verification screen for the user name passed to the constructor. The constructor
 * builds an MFAViewModel whose submit delegate validates the code, checks connectivity and posts
 * the code. That post carries the session id kept in Application.Current.Properties, and the page
 * then navigates according to the returned login status. ResendLink_Tapped asks for a new code and
 * overwrites that stored session id, which the next submit reads. The view model's Status drives
 * two alert triggers: 1 shows the invalid-code alert, -1 shows the exception alert and 0 hides
 * both.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Autofac;
using SELREBEX.Foundation.Member.DataContracts.Account;
using Member.NativeApp.Constants;
using Member.NativeApp.Content;
using Member.NativeApp.Helpers;
using Member.NativeApp.Models;
using Member.NativeApp.RestClient;
using Member.NativeApp.Services;
using Member.NativeApp.Validation;
using Member.NativeApp.Validation.Rules;
using Member.NativeApp.ViewModels;
using Member.NativeApp.Views.Popups;
using Newtonsoft.Json;
using Xamarin.Forms;
using VisualElement = Xamarin.Forms.VisualElement;
using Application = Xamarin.Forms.Application;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Plugin.Connectivity;

namespace Member.NativeApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MFAVerificationPage : MemberBasePage
    {
        /// <summary>
        /// Shared by the submit delegate, the alert triggers and the resend handler; its IsBusy and
        /// Status properties are what the bound page reacts to.
        /// </summary>
        private MFAViewModel viewModel;
        /// <summary>
        /// Sent in both the submit and resend requests, and stored for the password-reset page when
        /// that status comes back.
        /// </summary>
        private string userName;

        public MFAVerificationPage(string userName)
        {
            this.InitializeComponent();
            Page.On<iOS>().SetUseSafeArea(true);
            this.userName = userName;
            var dictionary = ContentProvider.Current.Dictionaries;

            // The delegate reads the viewModel field rather than a local, so it relies on being
            // invoked only after this assignment has completed.
            viewModel = new MFAViewModel(async () =>
            {
                // Validate yields a fresh input that is assigned back. Status is reset to 0 so
                // both alerts hide before the new attempt.
                viewModel.Code = Member.NativeApp.Validation.ValidationHelper.Validate(viewModel.Code);
                viewModel.Status = 0;
                if (viewModel.Code.IsValid)
                {
                    
                    // When offline, the method returns before IsBusy is set, so no request is made
                    // and no spinner shows.
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        await PopupNavigation.Instance.PushAsync(new RecconectionConnectionBar(), true);
                        return;
                    }

                    var mfaSubmit = new Dictionary<string, string>();
                    mfaSubmit.Add("totalMFAsubmit", "1");
                    mfaSubmit.Add("totalSubmissions", "1");
                    AnalyticProvider.Current.LogEvent("submit_mfa_code", mfaSubmit);
                    AnalyticProvider.Current.LogEvent("enter_verification_code");
                    viewModel.IsBusy = true;

                    try
                    {
                        // Seeds the attempt counter on first use so the int casts in the
                        // MfaNotMatch branch find a boxed int.
                        if (!Application.Current.Properties.Keys.Contains(UserSettingsConstants.MFAAttempts))
                            Application.Current.Properties[UserSettingsConstants.MFAAttempts] = 0;
                        // The session id comes from shared application properties; the resend
                        // handler replaces it there.
                        var response = await App.Container.Resolve<IRestClient>().PostAsync(UrlConstants.Account.SubmitMfa, new { username = userName, mfaCode = viewModel.Code.Value, mfaSessionid = Application.Current.Properties[UserSettingsConstants.MFASessionid], chainRemember = false });

                        // A non-success HTTP status matches no branch, so Status stays 0 and
                        // neither alert appears.
                        if (response.IsSuccessStatusCode)
                        {
                            var loginResponse = JsonConvert.DeserializeObject<LoginResponseModel>(await response.Content.ReadAsStringAsync());

                            switch (loginResponse.Status)
                            {
                                case LoginStatus.MfaIsLocked:
                                    await Navigation.PushAsync(new LoginPage(false));
                                    break;
                                case LoginStatus.MfaNotMatch:
                                    // Example: a stored count of 2 becomes 3, which reaches the
                                    // limit and pushes LoginPage. Status is still set to 1 after
                                    // that navigation completes.
                                    Application.Current.Properties[UserSettingsConstants.MFAAttempts] = (int)Application.Current.Properties[UserSettingsConstants.MFAAttempts] + 1;
                                    if ((int)Application.Current.Properties[UserSettingsConstants.MFAAttempts] >= 3)
                                    {
                                        await Navigation.PushAsync(new LoginPage(false));
                                    }

                                    viewModel.Status = 1;
                                    break;
                                case LoginStatus.MFASuspendedResetPassword:
                                    // The counter is cleared and the auth header and profile are
                                    // taken from this response. The user name is stored for the
                                    // password-reset flow before moving to SetNewPasswordPage.
                                    Application.Current.Properties[UserSettingsConstants.MFAAttempts] = 0;
                                    AuthenticationService.SetAuthHeader(response);
                                    UserProvider.Current.UpdateUserProfile(loginResponse.UserProfile);
                                    AnalyticProvider.Current.LogEvent("account_verified");
                                    Application.Current.Properties[UserSettingsConstants.UsernameForPasswordReset] = userName;
                                    await Navigation.PushAsync(new SetNewPasswordPage());
                                    break;
                                default:
                                    // Every other status is handled as a successful verification:
                                    // counter cleared, auth header and profile applied, session
                                    // extended, then HomePage.
                                    Application.Current.Properties[UserSettingsConstants.MFAAttempts] = 0;
                                    AuthenticationService.SetAuthHeader(response);
                                    UserProvider.Current.UpdateUserProfile(loginResponse.UserProfile);
                                    AnalyticProvider.Current.LogEvent("account_verified");
                                    SessionManager.Instance.ExtendSession();
                                    await Navigation.PushAsync(new HomePage());
                                    break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Status -1 makes Alert_Exception visible through the trigger set up
                        // below.
                        ErrorHandlerService.ShowExceptionStackTrace(ex);
                        viewModel.Status = -1;
                    }

                    finally { viewModel.IsBusy = false; }
                }
            })
            {
                // The code input has a single IsRequired rule, with its message looked up in the
                // content dictionary.
                Code = new ValidatedInput<string>()
                {
                    ValidationRules = new List<IValidationRule<string>>
                    {
                        new IsRequired<string>{
                            ValidationMessage = dictionary["mFAVerificationPage.validationMessage.securityCodeIsRequiredMessage"]
                        }
                    },
                    FocusOut = Helpers.FormsValidationHelper.DefaultEntryFocusOut
                }
            };

            BindingContext = viewModel;

            // When Status leaves the trigger value, the DataTrigger restores the element's
            // previous IsVisible value, so each alert shows only while Status matches.
            Alert_Exception.Triggers.Add(new DataTrigger(typeof(Controls.AlertMessage))
            {
                Binding = new Binding("Status", source: viewModel),
                Value = -1,
                Setters = {
                    new Setter {
                        Property = VisualElement.IsVisibleProperty,
                        Value = true

                    }
                }
            });

            Alert_InvalidCode.Triggers.Add(new DataTrigger(typeof(Controls.AlertMessage))
            {
                Binding = new Binding("Status", source: viewModel),
                Value = 1,
                Setters = {
                    new Setter {
                        Property = VisualElement.IsVisibleProperty,
                        Value = true

                    }
                }
            });
        }

        /// <summary>
        /// Pushes LoginPage instead of popping back. Returning true suppresses the default back
        /// navigation. The push is not awaited.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            this.Navigation.PushAsync(new LoginPage(false));

            return true;
        }

        /// <summary>
        /// An async void event handler, so every exception is caught here and turned into Status -1
        /// rather than escaping.
        /// </summary>
        private async void ResendLink_Tapped(object sender, EventArgs e)
        {
            AnalyticProvider.Current.LogEvent("resend_mfa");
            viewModel.IsBusy = true;
            var service = App.Container.Resolve<IRestClient>();

            try
            {

                var response = await service.PostAsync(UrlConstants.Account.RequestMfaCode, new { username = userName });

                if (response.IsSuccessStatusCode)
                {
                    var model = JsonConvert.DeserializeObject<RequestOtpResponseModel>(await response.Content.ReadAsStringAsync());

                    // The stored session id is replaced so the next submit sends the id tied to
                    // the newly requested code.
                    Application.Current.Properties[UserSettingsConstants.MFASessionid] = model.MfaSessionId;
                    await PopupNavigation.Instance.PushAsync(new MFASuccesfullyResentPopup(), true);
                }
            }

            catch (Exception ex)
            {
                viewModel.Status = -1;
                ErrorHandlerService.ShowExceptionStackTrace(ex);
            }

            finally { viewModel.IsBusy = false; }
        }
    }
}
