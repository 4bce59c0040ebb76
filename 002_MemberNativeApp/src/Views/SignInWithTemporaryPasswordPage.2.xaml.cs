using System;
using System.Collections.Generic;

using Member.NativeApp.Validation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Member.NativeApp.ViewModels;
using Member.NativeApp.Models.Enum;
using Member.NativeApp.Services;
using Rg.Plugins.Popup.Services;
using Plugin.Connectivity;
using Member.NativeApp.Constants;

namespace Member.NativeApp.Views
{
    /// <summary>
    /// SignInWithTemporaryPasswordPage
    /// </summary>
    public partial class SignInWithTemporaryPasswordPage : MemberBasePage
    {
        /// <summary>
        /// LoginClickHandler
        /// </summary>
        private async void LoginClickHandler()
        {
            // Reset first so that a status from an earlier attempt no longer shows while the form
            // is rechecked or the request is sent.
            viewModel.AuthenticationStatus = AuthStatus.None;
            if (!FormIsValid()) return;
            if (!CrossConnectivity.Current.IsConnected)
            {
                await PopupNavigation.Instance.PushAsync(new RecconectionConnectionBar(), true);
                return;
            }
            var analyticsData = new Dictionary<string, string>();
            analyticsData.Add("totalsubmittemp", "1");
            analyticsData.Add("totalSubmissions", "1");
            AnalyticProvider.Current.LogEvent("submit_sign_in_with_temporary_password", analyticsData);
            AnalyticProvider.Current.LogEvent("enter_temp_password");
            try
            {
                viewModel.IsBusy = true;
                // Only the password is trimmed, so stray spaces around a pasted temporary password
                // do not fail sign-in. The user name is sent unchanged.
                var result = await AuthenticationService.LoginAndSetHeader(viewModel.UserName.Value, viewModel.Password.Value.Trim());
                var status = result.Status;
                switch (status)
                {
                    case SELREBEX.Foundation.Member.DataContracts.Account.LoginStatus.PasswordResetRequired:
                        viewModel.AuthenticationStatus = AuthStatus.PasswordChangeBecomeAdministrator;
                        // Return without navigating. The new status alone drives what the page
                        // shows next.
                        return;
                    case SELREBEX.Foundation.Member.DataContracts.Account.LoginStatus.Success:
                        UserProvider.Current.UpdateUserProfile(result.UserProfile);
                        viewModel.AuthenticationStatus = AuthStatus.Success;
                        // SetNewPasswordPage reads the user name from application properties, so
                        // it has to be stored before that page is pushed.
                        Application.Current.Properties[UserSettingsConstants.UsernameForPasswordReset] = viewModel.UserName.Value;
                        await Navigation.PushAsync(new SetNewPasswordPage());
                        break;
                    case SELREBEX.Foundation.Member.DataContracts.Account.LoginStatus.UsernameOrPasswordIncorrect:
                    case SELREBEX.Foundation.Member.DataContracts.Account.LoginStatus.UsernameNotFound:
                        // Replace the password input with an empty one that keeps the same
                        // validation rules and FocusOut setting. This clears the wrong entry
                        // without losing how the field is validated.
                        viewModel.Password = new ValidatedInput<string>()
                        {
                            ValidationRules = viewModel.Password.ValidationRules,
                            FocusOut = viewModel.Password.FocusOut
                        };
                        viewModel.AuthenticationStatus = AuthStatus.Error;
                        break;                  
                    case SELREBEX.Foundation.Member.DataContracts.Account.LoginStatus.TemporaryPassword:
                        Application.Current.Properties[UserSettingsConstants.UsernameForPasswordReset] = viewModel.UserName.Value;
                        await Navigation.PushAsync(new SetNewPasswordPage());
                        break;
                    case SELREBEX.Foundation.Member.DataContracts.Account.LoginStatus.MFARequired:
                        // A session id is stored only when one came back, so an empty value never
                        // overwrites a stored one.
                        if (!string.IsNullOrEmpty(result.MFASessionId))
                        {
                            Application.Current.Properties[UserSettingsConstants.MFASessionid] = result.MFASessionId;
                        }
                        await Navigation.PushAsync(new MFAVerificationPage(viewModel.UserName.Value));
                        break;
                    // Any other status leaves AuthenticationStatus at None and stays on this page.
                    default:
                        break;
                }

            }
            catch (Exception ex)
            {
                viewModel.AuthenticationStatus = AuthStatus.Exception;
                ErrorHandlerService.ShowExceptionStackTrace(ex);
            }
            finally
            {
                // Runs on success, error and early return alike, so the busy indicator is always
                // cleared.
                viewModel.IsBusy = false;
            }
        }
        /// <summary>
        /// OnFailedSignIn
        /// </summary>
        /// <param name="ex"></param>
        private void OnFailedSignIn(Exception ex)
        {
            viewModel.IsBusy = false;
            ex.ToString();
        }
        /// <summary>
        /// Prepare Enter Password
        /// </summary>
        private void PrepareEnterPassword(object s, EventArgs e)
        {
            Password.Focus();
        }
        /// <summary>
        /// FormSubmitted
        /// </summary>
        private void FormSubmitted(object s, EventArgs e)
        {
            // The Return key on the form runs the same login command as the button.
            viewModel.LoginCommand.Execute(null);
        }
    }
}
