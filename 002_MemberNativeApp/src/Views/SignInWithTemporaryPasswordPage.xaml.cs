/*
 * Signs a user in with a temporary password. The constructor builds a LoginViewModel whose login
 * action validates both fields, checks connectivity, logs analytics, calls
 * AuthenticationService.LoginAndSetHeader and maps the returned LoginStatus either to an
 * AuthStatus or to a page push. Alert controls become visible through data triggers bound to
 * AuthenticationStatus, so setting that property is how outcome messages appear. The password is
 * cleared by swapping in a fresh ValidatedInput that keeps the same rules and focus-out handler,
 * on failed credentials, when the page disappears and before a resend. Resending reads the
 * username stored in application properties under UsernameForPasswordReset and posts it to the
 * reset-password endpoint.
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
using Member.NativeApp.Models.Enum;
using Member.NativeApp.RestClient;
using Member.NativeApp.Services;
using Member.NativeApp.Validation;
using Member.NativeApp.Validation.Rules;
using Member.NativeApp.ViewModels;
using Member.NativeApp.Views.Controls;
using Member.NativeApp.Views.Popups;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Application = Xamarin.Forms.Application;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignInWithTemporaryPasswordPage : MemberBasePage
    {
        #region Private Fields
        /// <summary>
        /// Assigned once in the constructor and also used as BindingContext; the login lambda, the
        /// alert triggers and every handler read it, so it must exist before any of them run.
        /// </summary>
        private LoginViewModel viewModel;
        #endregion

        #region Constructors
        public SignInWithTemporaryPasswordPage()
        {
            InitializeComponent();
            // Keeps page content inside the iOS safe area.
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this.On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
            // The async lambda is the login action given to LoginViewModel; it reads viewModel,
            // which this same statement assigns before the lambda can run.
            BindingContext = viewModel = new LoginViewModel(async () =>
            {
                // Resetting to None hides any alert left from a previous attempt, because each
                // alert trigger shows its control only while the status equals its value.
                viewModel.AuthenticationStatus = AuthStatus.None;

                // FormIsValid replaces both inputs with validated copies; an empty required field
                // stops here, before any network call or analytics.
                if (!FormIsValid())
                    return;

                // When offline, the reconnection popup is shown and nothing is logged or sent.
                if (CrossConnectivity.Current.IsConnected == false)
                {
                    await PopupNavigation.Instance.PushAsync(new RecconectionConnectionBar());
                    return;
                }

                // Each submission that passes validation and connectivity logs both counters with
                // the value "1".
                var eventDictionary = new Dictionary<string, string>();
                eventDictionary.Add("totalsubmittemp", "1");
                eventDictionary.Add("totalSubmissions", "1");
                AnalyticProvider.Current.LogEvent("submit_sign_in_with_temporary_password", eventDictionary);
                AnalyticProvider.Current.LogEvent("enter_temp_password");

                try
                {
                    // IsBusy is set inside the try so the finally clears it on every path,
                    // including the early returns inside the switch.
                    viewModel.IsBusy = true;

                    // Only the password is trimmed; the username is sent as typed.
                    var loginResult = await AuthenticationService.LoginAndSetHeader(viewModel.UserName.Value, viewModel.Password.Value.Trim());

                    switch (loginResult.Status)
                    {
                        // A TemporaryPassword status shows the password-lockout alert and keeps
                        // the user on this page.
                        case LoginStatus.TemporaryPassword:
                            viewModel.AuthenticationStatus = AuthStatus.PasswordLockout;
                            return;

                        // On success the profile is stored and the username is saved for the next
                        // page before SetNewPasswordPage is pushed.
                        case LoginStatus.Ok:
                            UserProvider.Current.UpdateUserProfile(loginResult.UserProfile);

                            viewModel.AuthenticationStatus = AuthStatus.Success;
                            Application.Current.Properties[UserSettingsConstants.UsernameForPasswordReset] = viewModel.UserName.Value;
                            await Navigation.PushAsync(new SetNewPasswordPage());
                            break;

                        // These three statuses share one path: the password entry is emptied
                        // without losing its validation rules, then the invalid-credentials alert
                        // is shown.
                        case LoginStatus.InvalidPassword:
                        case LoginStatus.UserNotFound:
                        case LoginStatus.ServerError:
                            viewModel.Password = new ValidatedInput<string>
                            {
                                ValidationRules = viewModel.Password.ValidationRules,
                                FocusOut = viewModel.Password.FocusOut
                            };
                            viewModel.AuthenticationStatus = AuthStatus.InvalidCredentials;
                            return;

                        // The session id is stored only when non-empty; otherwise any earlier
                        // stored value is left untouched. The MFA page receives the username.
                        case LoginStatus.UserHasMfa:
                            if (!string.IsNullOrEmpty(loginResult.MFASessionId))
                                Application.Current.Properties[UserSettingsConstants.MFASessionid] = loginResult.MFASessionId;

                            await Navigation.PushAsync(new MFAVerificationPage(viewModel.UserName.Value));
                            break;

                        // Same navigation as success, but no profile update and the status stays
                        // None.
                        case LoginStatus.UserForcePasswordChange:
                            Application.Current.Properties[UserSettingsConstants.UsernameForPasswordReset] = viewModel.UserName.Value;
                            await Navigation.PushAsync(new SetNewPasswordPage());
                            break;

                        // Any other status leaves the status at None, so no alert appears.
                        default:
                            return;
                    }
                }
                catch (Exception ex)
                {
                    // The Exception status makes Alert_Exception visible through its trigger.
                    viewModel.AuthenticationStatus = AuthStatus.Exception;
                    ErrorHandlerService.ShowExceptionStackTrace(ex);
                }
                finally
                {
                    // Runs after every branch, including returns and exceptions.
                    viewModel.IsBusy = false;
                }

            }, (ex) => {
                // The error callback clears the busy flag.
                viewModel.IsBusy = false;
                ex.ToString();
            }, null)
            {
                // Both fields are required; their messages come from ContentProvider dictionary
                // entries keyed for this page.
                UserName = new ValidatedInput<string>
                {
                    ValidationRules = new List<IValidationRule<string>>
                    {
                        new IsRequired<string>{ValidationMessage = ContentProvider.Current.Dictionaries["signInWithTemporaryPasswordPage.validationErrors.usernameIsRequiredMessage"]}
                    },
                    FocusOut = FormsValidationHelper.DefaultEntryFocusOut
                },
                Password = new ValidatedInput<string>
                {
                    ValidationRules = new List<IValidationRule<string>>
                    {
                        new IsRequired<string>{ValidationMessage = ContentProvider.Current.Dictionaries["signInWithTemporaryPasswordPage.validationErrors.temporaryPasswordIsRequiredMessage"]}
                    },
                    FocusOut = FormsValidationHelper.DefaultEntryFocusOut
                }
            };

            // The return key on the username moves focus to the password, and on the password it
            // executes LoginCommand with a null parameter.
            Username.Completed += (s, e) => Password.Focus();
            Password.Completed += (s, e) => viewModel.LoginCommand.Execute(null);

            // Called after viewModel exists because every trigger binding uses it as its source.
            InitializeAlertTriggers();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Backing field; the setter raises OnPropertyChanged only when the value actually changes.
        /// </summary>
        bool displayPassword;
        public bool DisplayPassword
        {
            get { return displayPassword; }
            set
            {
                if (displayPassword == value)
                    return;

                displayPassword = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// The back button pushes a new LoginPage(false) instead of popping; returning true marks
        /// the press as handled so the default back navigation does not also run. The push is
        /// started without awaiting because this override is synchronous.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Navigation.PushAsync(new LoginPage(false));
            return true;
        }

        protected override void OnAppearing()
        {
            // On iOS, PageDisappearing is subscribed to the app sleep event while the page is
            // shown, so going to sleep clears the password.
            if (Device.RuntimePlatform == Device.iOS)
            {
                App.OnSleepEventHandler += PageDisappearing;
            }
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // iOS only unsubscribes so the handler is not kept after the page leaves; other
            // platforms clear the password immediately.
            if (Device.RuntimePlatform == Device.iOS)
            {
                App.OnSleepEventHandler -= PageDisappearing;
            }
            else
            {
                PageDisappearing(this, null);
            }
            base.OnDisappearing();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Each of the three triggers binds to AuthenticationStatus and sets IsVisible to true
        /// while the status equals its value; once the status changes, the setter reverts. Because
        /// the status holds one value, these triggers show at most one of the three alerts at a
        /// time.
        /// </summary>
        void InitializeAlertTriggers()
        {
            Alert_Exception.Triggers.Add(new DataTrigger(typeof(AlertMessage))
            {
                Binding = new Binding("AuthenticationStatus", source: viewModel),
                Value = AuthStatus.Exception,
                Setters =
                    {
                        new Setter
                        {
                            Property = IsVisibleProperty,
                            Value = true
                        }
                    }
            });

            Alert_InvalidCredentials.Triggers.Add(new DataTrigger(typeof(AlertMessage))
            {
                Binding = new Binding("AuthenticationStatus", source: viewModel),
                Value = AuthStatus.InvalidCredentials,
                Setters =
                    {
                        new Setter
                        {
                            Property = IsVisibleProperty,
                            Value = true
                        }
                    }
            });

            Alert_PasswordLockout.Triggers.Add(new DataTrigger(typeof(AlertMessage))
            {
                Binding = new Binding("AuthenticationStatus", source: viewModel),
                Value = AuthStatus.PasswordLockout,
                Setters =
                    {
                        new Setter
                        {
                            Property = IsVisibleProperty,
                            Value = true
                        }
                    }
            });
        }

        void PageDisappearing(Object sender, EventArgs e)
        {
            // A new ValidatedInput empties the entry while keeping the rules and focus-out handler
            // of the old one.
            viewModel.Password = new ValidatedInput<string>
            {
                ValidationRules = viewModel.Password.ValidationRules,
                FocusOut = viewModel.Password.FocusOut
            };
        }

        bool FormIsValid()
        {
            // Both fields are validated before the result is combined, so each field shows its own
            // message even when the first one already fails.
            viewModel.UserName = ValidationHelper.Validate(viewModel.UserName);
            viewModel.Password = ValidationHelper.Validate(viewModel.Password);

            return viewModel.UserName.IsValid && viewModel.Password.IsValid;
        }

        async void OnResendEmailButtonClick(object sender, EventArgs e)
        {
            // Reads the stored username instead of the entry's text, so the resend targets
            // whatever value is stored under UsernameForPasswordReset.
            AnalyticProvider.Current.LogEvent("resend_email_with_temporary_password");
            // The as cast gives null for a non-string value; a null or empty username skips the
            // request.
            var usernameToUse = Application.Current.Properties[UserSettingsConstants.UsernameForPasswordReset] as string;

            // The password is cleared whether or not a request is made.
            viewModel.Password = new ValidatedInput<string>
            {
                ValidationRules = viewModel.Password.ValidationRules,
                FocusOut = viewModel.Password.FocusOut
            };

            if (!string.IsNullOrEmpty(usernameToUse))
            {
                // This uses the page's own IsBusy, not the view model's busy flag used by the
                // login flow.
                IsBusy = true;
                try
                {
                    // The client is resolved from the app container and posts an anonymous object
                    // carrying the username.
                    var response = await App.Container.Resolve<IRestClient>().PostAsync(
                      UrlConstants.Account.ResetPassword, new { username = usernameToUse });

                    // A non-success response shows neither a popup nor an alert; the finally still
                    // clears IsBusy.
                    if (response.IsSuccessStatusCode)
                    {
                        // Busy is cleared before the body is read and the popup is shown; the
                        // finally clears it again.
                        IsBusy = false;
                        string result = await response.Content.ReadAsStringAsync();

                        ResetPasswordResponseModel resetPasswordResponseModel = JsonConvert.DeserializeObject<ResetPasswordResponseModel>(result);
                        // The success popup appears only when the response reports IsPasswordReset
                        // as true.
                        if (resetPasswordResponseModel.IsPasswordReset)
                        {
                            await PopupNavigation.Instance.PushAsync(new TemporaryPasswordSuccesfullyResentPopup());
                        }
                    }
                }
                catch (Exception ex)
                {
                    viewModel.AuthenticationStatus = AuthStatus.Exception;
                    ErrorHandlerService.ShowExceptionStackTrace(ex);
                }
                finally
                {
                    IsBusy = false;
                }
            }
        }

        void ShowPasswordIconTapped(object sender, EventArgs e)
        {
            // The toggle goes through the property so the change notification fires.
            DisplayPassword = !DisplayPassword;

            // The timer runs once, since returning false stops it, and fires on a later tick after
            // this handler returns; it places the caret at the end of the text, for example at 3
            // for "abc", or at 0 when Text is null.
            Xamarin.Forms.Device.StartTimer(TimeSpan.FromMilliseconds(5), () => {
                Password.CursorPosition = Password.Text==null ? 0 : Password.Text.Length;
                return false;
            });
        }
        #endregion        

        /// <summary>
        /// LoginClickHandler
        /// </summary>
        private async void LoginClickHandler()
        {
            // Follows the constructor's login flow with a different mapping:
            // UserForcePasswordChange sets PasswordChangeBecomeAdministrator and stays on the
            // page, while TemporaryPassword navigates to SetNewPasswordPage.
            viewModel.AuthenticationStatus = AuthStatus.None;
            if (!FormIsValid()) return;
            if (!CrossConnectivity.Current.IsConnected)
            {
                // The popup is pushed with animation turned on.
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
                var result = await AuthenticationService.LoginAndSetHeader(viewModel.UserName.Value, viewModel.Password.Value.Trim());
                var status = result.Status;
                switch (status)
                {
                    // Sets a status for its alert and keeps the user on this page without
                    // navigating.
                    case SELREBEX.Foundation.Member.DataContracts.Account.LoginStatus.UserForcePasswordChange:
                        viewModel.AuthenticationStatus = AuthStatus.PasswordChangeBecomeAdministrator;
                        return;
                    case SELREBEX.Foundation.Member.DataContracts.Account.LoginStatus.Ok:
                        UserProvider.Current.UpdateUserProfile(result.UserProfile);
                        viewModel.AuthenticationStatus = AuthStatus.Success;
                        Application.Current.Properties[UserSettingsConstants.UsernameForPasswordReset] = viewModel.UserName.Value;
                        await Navigation.PushAsync(new SetNewPasswordPage());
                        break;
                    // ServerError is not listed here, so it falls to the default case and leaves
                    // the status at None.
                    case SELREBEX.Foundation.Member.DataContracts.Account.LoginStatus.InvalidPassword:
                    case SELREBEX.Foundation.Member.DataContracts.Account.LoginStatus.UserNotFound:
                        viewModel.Password = new ValidatedInput<string>()
                        {
                            ValidationRules = viewModel.Password.ValidationRules,
                            FocusOut = viewModel.Password.FocusOut
                        };
                        viewModel.AuthenticationStatus = AuthStatus.InvalidCredentials;
                        break;                  
                    // The username is stored before navigation so the next page can read it.
                    case SELREBEX.Foundation.Member.DataContracts.Account.LoginStatus.TemporaryPassword:
                        Application.Current.Properties[UserSettingsConstants.UsernameForPasswordReset] = viewModel.UserName.Value;
                        await Navigation.PushAsync(new SetNewPasswordPage());
                        break;
                    // Same MFA handling as the constructor's action.
                    case SELREBEX.Foundation.Member.DataContracts.Account.LoginStatus.UserHasMfa:
                        if (!string.IsNullOrEmpty(result.MFASessionId))
                        {
                            Application.Current.Properties[UserSettingsConstants.MFASessionid] = result.MFASessionId;
                        }
                        await Navigation.PushAsync(new MFAVerificationPage(viewModel.UserName.Value));
                        break;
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
                // Clears the busy flag after every outcome, including exceptions.
                viewModel.IsBusy = false;
            }
        }
        /// <summary>
        /// OnFailedSignIn
        /// </summary>
        /// <param name="ex"></param>
        private void OnFailedSignIn(Exception ex)
        {
            // Clears the busy flag after a failed sign-in.
            viewModel.IsBusy = false;
            ex.ToString();
        }
        /// <summary>
        /// Prepare Enter Password
        /// </summary>
        private void PrepareEnterPassword(object s, EventArgs e)
        {
            // Moves focus to the password entry.
            Password.Focus();
        }
        /// <summary>
        /// FormSubmitted
        /// </summary>
        private void FormSubmitted(object s, EventArgs e)
        {
            // Runs the same login command the password entry's Completed handler executes.
            viewModel.LoginCommand.Execute(null);
        }
    }
}
