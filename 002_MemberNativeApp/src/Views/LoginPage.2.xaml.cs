using System;
using System.Threading.Tasks;
using Autofac;
using SELREBEX.Foundation.Member.DataContracts.Account;
using Member.NativeApp.Constants;
using Member.NativeApp.Content;
using Member.NativeApp.RestClient;
using Member.NativeApp.Services;
using Member.NativeApp.ViewModels;
using Member.NativeApp.Views.Controls;
using Member.NativeApp.Views.Popups;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Member.NativeApp.Views
{
    public partial class LoginPage : MemberBasePage
    {
        private async void OnResendEmailButtonClick(object sender, EventArgs e)
        {
            AnalyticProvider.Current.LogEvent("resend_email");

            // The username stored under this key is read back here. If the key is missing, the
            // Properties indexer throws a KeyNotFoundException.
            string username = Application.Current.Properties[UserSettingsConstants.UsernameForPasswordReset] as string;

            // The password input is replaced with a new empty one, keeping the same validation
            // rules and focus-out handler, so any typed password is cleared even when no username
            // is stored.
            viewModel.Password = new Validation.ValidatedInput<string>
            {
                ValidationRules = viewModel.Password.ValidationRules,
                FocusOut = viewModel.Password.FocusOut,
            };

            if (!string.IsNullOrEmpty(username))
            {
                IsBusy = true;
                try
                {
                    var restClient = App.Container.Resolve<IRestClient>();
                    var response = await restClient.PostAsync(UrlConstants.Account.ResetPassword, new
                    {
                        UserName = username,
                    });

                    if (response.IsSuccessStatusCode)
                    {
                        // Busy is cleared before the response is read, so the spinner is gone when
                        // the popup shows; the finally block clears it again on every other path.
                        IsBusy = false;

                        var model = JsonConvert.DeserializeObject<ResetPasswordResponseModel>(await response.Content.ReadAsStringAsync());
                        // The confirmation popup shows only when the server reports the password
                        // was actually reset. A failed status or a false flag fails silently.
                        if (model.IsPasswordReset)
                        {
                            await PopupNavigation.Instance.PushAsync(new TemporaryPasswordSuccesfullyResentPopup(), true);
                        }
                    }
                }
                finally
                {
                    IsBusy = false;
                }
            }
        }

        private async void ForgotUserNameButton_Clicked(object sender, EventArgs e)
        {
            // Both the view model's busy flag and the button's enabled state are checked, so a tap
            // during a request does not push a second page.
            if (!viewModel.IsBusy && ForgotUserNameButton.IsEnabled)
            {
                await Navigation.PushAsync(new ForgotUserNamePage());
            }
        }

        private async void ForgotPasswordButton_Clicked(object sender, EventArgs e)
        {
            if (!viewModel.IsBusy && ForgotPasswordButton.IsEnabled)
            {
                await Navigation.PushAsync(new ForgotYourPaswordPage());
            }
        }

        /// <summary>
        /// This returns true when it has navigated to the maintenance screen, so callers can stop
        /// sign-in.
        /// </summary>
        private async Task<bool> CheckMaintenanceMode()
        {
            viewModel.IsBusy = true;
            try
            {
                await App.RefreshContent();
                // Maintenance is assumed when content failed to load or no datasources came back,
                // and also when the service explicitly reports maintenance.
                if (ContentProvider.Current.NoDictionariesData || ContentProvider.Current.Datasources == null || ContentProvider.Current.Datasources.IsMaintenanceMode)
                {
                    viewModel.UserName.Value = string.Empty;
                    await Navigation.PushAsync(new MaintenanceAppStartPage());
                    return true;
                }
                return false;
            }
            finally
            {
                viewModel.IsBusy = false;
            }
        }
    }
}
