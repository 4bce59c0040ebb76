using System;
using System.Net.Http;
using Autofac;
using SELREBEX.Foundation.Member.DataContracts.Account;
using Member.NativeApp.Constants;
using Member.NativeApp.Helpers;
using Member.NativeApp.RestClient;
using Member.NativeApp.Services;
using Member.NativeApp.ViewModels;
using Member.NativeApp.Views.Controls;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCenterAnalytic = Member.NativeApp.Services.AnalyticProvider;

namespace Member.NativeApp.Views
{
    /// <summary>
    /// A view that displays the set new password screen.
    /// </summary>
    public partial class SetNewPasswordPage : MemberBasePage
    {
        /// <summary>
        /// Called when clicking on submit button.
        /// through this event we send a request with credentials and get a response.
        /// if the response status is succeded, it will saved the account info and navigate
        /// to different page
        /// </summary>
        private async void SubmitButtonPushed()
        {
            //yuo just have to return if it set false
            if (!this.FormIsValid())
            {
                return;
            }

            // Checked after form validation, so an invalid form never shows the reconnection
            // popup.
            if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
            {
                await PopupNavigation.Instance.PushAsync(new RecconectionConnectionBar());
                return;
            }

            // Both counters are sent as "1" per submission, and the event fires only for valid
            // forms while connected.
            AppCenterAnalytic.Current.LogEvent("submit_set_new_password_form", new System.Collections.Generic.Dictionary<string, string> { { "totalsubmitnewpassword", "1" }, { "totalSubmissions", "1" } });

            // The confirm field is disabled while the request runs, so the keyboard submit on it
            // cannot send a second request.
            this.viewModel.IsBusy = true;
            this.ConfirmPassword.IsEnabled = false;
            // Clears any status from an earlier attempt so a stale message is not shown during
            // this one.
            this.viewModel.Status = LoginViewModel.LoginStatus.None;

            try
            {
                var client = App.Container.Resolve<IRestClient>();
                // The username comes from application properties set before this screen opens; a
                // missing key makes the indexer throw, which the catch below reports as an error.
                var username = Application.Current.Properties[UserSettingsConstants.UsernameForPasswordReset] as string;
                var response = await client.PostAsync(UrlConstants.Account.SetPassword, new
                {
                    username = username,
                    newPassword = this.viewModel.NewPassword.Value.Trim(),
                    refreshAuthorization = false
                });

                // A 2xx response can still refuse the change, so the body's status is checked
                // before any sign-in state is stored.
                if (response.IsSuccessStatusCode)
                {
                    var loginResponseModel = JsonConvert.DeserializeObject<LoginResponseModel>(await response.Content.ReadAsStringAsync());
                    // A reused password or a still-required update returns before the auth header
                    // and profile are set, so the member stays signed out and on this screen.
                    if (loginResponseModel.Status == LoginStatus.PasswordInHistory)
                    {
                        this.viewModel.Status = LoginViewModel.LoginStatus.PasswordInHistory;
                        return;
                    }
                    else if (loginResponseModel.Status == LoginStatus.PasswordUpdateRequired)
                    {
                        this.viewModel.Status = LoginViewModel.LoginStatus.NotAuthenticated;
                        return;
                    }

                    // The header is taken from this response and the profile from its body; both
                    // happen before navigation so the home page starts signed in.
                    AuthenticationService.SetAuthHeader(response);
                    UserProvider.Current.UpdateUserProfile(loginResponseModel.UserProfile);
                    AppCenterAnalytic.Current.LogEvent("new_password_saved");
                    await this.Navigation.PushAsync(new HomePage(true));
                }
                else
                {
                    this.viewModel.Status = LoginViewModel.LoginStatus.NotAuthenticated;
                }
            }
            catch (Exception ex)
            {
                this.viewModel.Status = LoginViewModel.LoginStatus.Error;
                ErrorHandlerService.ShowExceptionStackTrace(ex);
            }
            finally
            {
                // Runs on every path, including the early returns for rejected passwords, so the
                // busy state and the confirm field never stay locked.
                this.viewModel.IsBusy = false;
                this.ConfirmPassword.IsEnabled = true;
            }
        }

        /// <summary>
        /// Called when validating input while typing.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>true if the input is valid</returns>
        private bool ValidateInput(string value)
        {
            // The typed value is ignored; validity depends only on the confirm password check.
            return this.IsConfirmPasswordValid();
        }

        /// <summary>
        /// Moves the focus to the Confirm Password field when the keyboard submit button is pressed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void FirstName_CommandButtonPushed(object sender, EventArgs e)
        {
            this.ConfirmPassword.Focus();
        }

        /// <summary>
        /// Used to submit the form while editing the Confirm Password field by pressing the keyboard submit button.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void LastName_CommandButtonPushed(object sender, EventArgs e)
        {
            this.viewModel.SubmitCommand.Execute(null);
        }

        /// <summary>
        /// Gets the x constraint for the new password icon.
        /// </summary>
        /// <param name="parent">The parent view.</param>
        /// <param name="view">The view.</param>
        /// <returns>Returns the x constraint.</returns>
        private double GetNewPasswordIconXConstraint(RelativeLayout parent, View view)
        {
            // Places the icon 10 units in from the right edge of the field: a 300-wide field with
            // a 24-wide icon puts it at x = 266.
            return (view.Width - 10) - StyleHelper.GetActualRelativeWidth(parent, this.ShowNewPasswordIcon);
        }

        /// <summary>
        /// Gets the y constraint for the new password icon
        /// </summary>
        /// <param name="parent">The parent view.</param>
        /// <param name="view">The view.</param>
        /// <returns>Returns the y constraint.</returns>
        private double GetNewPasswordIconYConstraint(RelativeLayout parent, View view)
        {
            // Centres the icon vertically: a 48-high field with a 24-high icon gives y = 12.
            return (view.Height / 2) - (StyleHelper.GetActualRelativeHeight(parent, this.ShowNewPasswordIcon) / 2);
        }

        /// <summary>
        /// Gets the x constraint for the confirm password icon.
        /// </summary>
        /// <param name="parent">The parent view.</param>
        /// <param name="view">The view.</param>
        /// <returns>Returns the x constraint.</returns>
        private double GetConfirmPasswordIconXConstraint(RelativeLayout parent, View view)
        {
            return (view.Width - 10) - StyleHelper.GetActualRelativeWidth(parent, this.ShowConfirmPasswordIcon);
        }

        /// <summary>
        /// Gets the y constraint for the confirm password icon
        /// </summary>
        /// <param name="parent">The parent view.</param>
        /// <param name="view">The view.</param>
        /// <returns>Returns the y constraint.</returns>
        private double GetConfirmPasswordIconYConstraint(RelativeLayout parent, View view)
        {
            return (view.Height / 2) - (StyleHelper.GetActualRelativeHeight(parent, this.ShowConfirmPasswordIcon) / 2);
        }
    }
}
