/*
 * Drives a set-new-password screen. The constructor builds a view model around an async submit
 * action. That action validates the two password entries, checks connectivity, and posts the
 * trimmed new password with the username kept in application properties. It then maps the server's
 * reply onto a form status. Data triggers added in InitializeAlertTriggers show one alert for each
 * status value. The confirm entry's match rule, FormIsValid and ValidateInput all go through
 * IsConfirmPasswordValid, which also writes an error into the confirm input when the passwords
 * don't match.
 */
using System;
using System.Collections.Generic;
using Autofac;
using SELREBEX.Foundation.Member.DataContracts.Account;
using Member.NativeApp.Constants;
using Member.NativeApp.Content;
using Member.NativeApp.Helpers;
using Member.NativeApp.RestClient;
using Member.NativeApp.Services;
using Member.NativeApp.ViewModels;
using Member.NativeApp.Validation;
using Member.NativeApp.Validation.Rules;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;
using AppCenterAnalytic = Member.NativeApp.Services.AnalyticProvider;

namespace Member.NativeApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SetNewPasswordPage : MemberBasePage
    {
        /// <summary>
        /// The view model serves as the page's BindingContext and as the source of the alert
        /// triggers' bindings; the submit action reads this field when it runs rather than when it
        /// is built.
        /// </summary>
        SetNewPasswordViewModel viewModel;

        public SetNewPasswordPage()
        {
            InitializeComponent();

            // Keeps the page content inside the iOS safe area instead of under the status bar or
            // the rounded screen corners.
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);

            // The submit steps run in a fixed order: validate, check the network, log, mark the
            // page busy, post, then map the reply onto Status.
            viewModel = new SetNewPasswordViewModel(async () =>
            {
                // Form validation.
                var isFormValid = FormIsValid();
                // Invalid input stops here before any request is sent; FormIsValid has already
                // refreshed the entries' error messages.
                if (!isFormValid) return;

                // With no connection, a reconnection popup is pushed and the method returns,
                // leaving IsBusy and the confirm entry's enabled state untouched.
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await PopupNavigation.Instance.PushAsync(new RecconectionConnectionBar(), true);
                    return;
                }

                // Both counters are logged with the value "1" on each attempt that passes
                // validation and the connectivity check.
                var firebaseProperties = new Dictionary<string, string>{
                    {"totalsubmitnewpassword","1"},
                    {"totalSubmissions","1"}
                };
                AnalyticProvider.Current.LogEvent("submit_set_new_password_form", firebaseProperties);

                // The finally block below reverses the busy flag and the disabled entry on every
                // path through the try, including the early returns for the history and
                // needs-update statuses.
                viewModel.IsBusy = true;
                ConfirmPassword.IsEnabled = false;
                // Resetting Status to Hidden clears any alert left over from an earlier attempt,
                // because each alert is visible only while Status equals its value.
                viewModel.Status = SetNewPasswordViewModel.FormStatus.Hidden;

                try
                {
                    var client = App.Container.Resolve<IRestClient>();
                    // Get username from settings.
                    var username = Xamarin.Forms.Application.Current.Properties[UserSettingsConstants.UsernameForPasswordReset] as string;
                    // The username is read from Application.Current.Properties under the
                    // password-reset key; if that key is missing, the indexer throws and the catch
                    // shows the exception alert. The new password is trimmed before sending, so "
                    // abc1 " is posted as "abc1".
                    var response = await client.PostAsync(
                        UrlConstants.Account.SetPassword,
                        new
                        {
                            Username = username,
                            NewPassword = viewModel.NewPassword.Value.Trim(),
                            TempPassword = false
                        });

                    // Only a success status code is read as a login reply; every other status code
                    // shows the server-error alert.
                    if (response.IsSuccessStatusCode)
                    {
                        var json = await response.Content.ReadAsStringAsync();
                        // A body of "null" deserializes to null, and reading Status on the next
                        // line then throws into the catch.
                        var loginResponse = JsonConvert.DeserializeObject<LoginResponseModel>(json);

                        // A password found in history keeps the user on this page with that alert;
                        // no auth header or profile is stored.
                        if (loginResponse.Status == LoginStatus.PasswordInHistory)
                        {
                            viewModel.Status = SetNewPasswordViewModel.FormStatus.PasswordInHistory;
                            return;
                        }

                        // Failed_PasswordNeedsUpdate is shown with the same generic server-error
                        // alert as a failed HTTP status.
                        if (loginResponse.Status == LoginStatus.Failed_PasswordNeedsUpdate)
                        {
                            viewModel.Status = SetNewPasswordViewModel.FormStatus.ServerError;
                            return;
                        }

                        // Only once the password has been accepted are the auth header, the user
                        // profile and the session updated, all before moving on to the home page.
                        AuthenticationService.SetAuthHeader(response);
                        UserProvider.Current.UpdateUserProfile(loginResponse.UserProfile);
						AnalyticProvider.Current.LogEvent("new_password_saved");
						SessionManager.Instance.ExtendSession();

						// HomePage is pushed onto the navigation stack, so this page stays beneath
						// it.
						await Navigation.PushAsync(new HomePage(true));
                    }
                    else
                    {
                        viewModel.Status = SetNewPasswordViewModel.FormStatus.ServerError;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception raised in the try, including request failures and
                    // deserialization errors, sets the exception alert and goes to the error
                    // handler.
                    viewModel.Status = SetNewPasswordViewModel.FormStatus.Exception;
                    ErrorHandlerService.ShowExceptionStackTrace(ex);
                }
                finally
                {
                    // Runs on success, failure and exception alike, so the form never stays busy
                    // or locked.
                    viewModel.IsBusy = false;
                    ConfirmPassword.IsEnabled = true;
                }
            });

            // The password rule is built with the reset username read once, here at construction;
            // a later change to that property does not reach the rule.
            viewModel.NewPassword = new ValidatedInput<string>
            {
                ValidationRules = new List<IValidationRule<string>>
                {
                    new IsRequired<string>
                    {
                        ValidationMessage = ContentProvider.Current.Dictionaries["setNewPasswordPage.validationErrors.passwordIsRequiredMessage"]
                    },
                    new IsPassword(Xamarin.Forms.Application.Current.Properties[UserSettingsConstants.UsernameForPasswordReset] as string)
                    {
                        ValidationMessage = ContentProvider.Current.Dictionaries["setNewPasswordPage.validationErrors.passwordIsNotSecurableMessage"]
                    }
                },
                FocusOut = FormsValidationHelper.DefaultEntryFocusOut,
            };

            // Rules run in list order: required first, then the match check against NewPassword.
            viewModel.ConfirmPassword = new ValidatedInput<string>
            {
                ValidationRules = new List<IValidationRule<string>>
                {
                    new IsRequired<string>
                    {
                        ValidationMessage = ContentProvider.Current.Dictionaries["setNewPasswordPage.validationErrors.passwordsConfirmationIsRequiredMessage"]
                    },
                    new Rule<string>(value =>
                    {
                        // The value argument is ignored; the check reads both inputs from the view
                        // model, and on a mismatch it also appends the mismatch message to
                        // ConfirmPassword.Errors itself.
                        return IsConfirmPasswordValid();
                    })
                    {
                        ValidationMessage = ContentProvider.Current.Dictionaries["setNewPasswordPage.validationErrors.passwordsNotMatchMessage"]
                    }
                },
                FocusOut = FormsValidationHelper.DefaultEntryFocusOut
            };

            // Set after both inputs have been assigned, so bindings see non-null inputs on their
            // first evaluation.
            BindingContext = viewModel;

            // ERN-244 Center show password icon
            RelativeLayout.SetXConstraint(ShowNewPasswordIcon, Constraint.RelativeToView(NewPassword, (parent, view) => view.Width - 10 - StyleHelper.GetActualRelativeWidth(parent, ShowNewPasswordIcon)));
            // With the X constraint above, the icon sits 10 units in from the entry's right edge
            // and is centred vertically. For example, with an entry 300 by 40 and a helper result
            // of 24 by 24 for the icon, X = 300 - 10 - 24 = 266 and Y = 40 / 2 - 24 / 2 = 8.
            RelativeLayout.SetYConstraint(ShowNewPasswordIcon, Constraint.RelativeToView(NewPassword, (parent, view) => view.Height / 2 - StyleHelper.GetActualRelativeHeight(parent, ShowNewPasswordIcon) / 2));
            // The entry takes the full parent width, and both icon constraints are derived from
            // it.
            RelativeLayout.SetWidthConstraint(NewPassword, Constraint.RelativeToParent((parent) => parent.Width));

            // The confirm icon uses the same placement arithmetic, measured against the
            // ConfirmPassword entry.
            RelativeLayout.SetXConstraint(ShowConfirmPasswordIcon, Constraint.RelativeToView(ConfirmPassword, (parent, view) => view.Width - 10 - StyleHelper.GetActualRelativeWidth(parent, ShowConfirmPasswordIcon)));
            RelativeLayout.SetYConstraint(ShowConfirmPasswordIcon, Constraint.RelativeToView(ConfirmPassword, (parent, view) => view.Height / 2 - StyleHelper.GetActualRelativeHeight(parent, ShowConfirmPasswordIcon) / 2));
            RelativeLayout.SetWidthConstraint(ConfirmPassword, Constraint.RelativeToParent((parent) => parent.Width));

            // actions for next button on form.
            NewPassword.Completed += (s, e) => ConfirmPassword.Focus();
            // The return key on NewPassword only moves focus; on ConfirmPassword it executes
            // SubmitCommand with a null parameter.
            ConfirmPassword.Completed += (s, e) => viewModel.SubmitCommand.Execute(null);

            // Called last, because the triggers bind to the viewModel field, which must already
            // hold the view model.
            InitializeAlertTriggers();
        }

        bool displayNewPassword;
        /// <summary>
        /// Change notification fires only when the value actually changes, so setting the same
        /// value again causes no rebinding.
        /// </summary>
        public bool DisplayNewPassword
        {
            get => displayNewPassword;
            set
            {
                if (displayNewPassword == value) return;
                displayNewPassword = value;
                OnPropertyChanged(nameof(DisplayNewPassword));
            }
        }

        bool displayConfirmPassword;
        /// <summary>
        /// Follows the same notify-on-change rule as DisplayNewPassword.
        /// </summary>
        public bool DisplayConfirmPassword
        {
            get => displayConfirmPassword;
            set
            {
                if (displayConfirmPassword == value) return;
                displayConfirmPassword = value;
                OnPropertyChanged(nameof(DisplayConfirmPassword));
            }
        }

        /// <summary>
        /// Pushes a fresh LoginPage without awaiting it, and returns true so the platform's default
        /// back navigation does not also run.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Navigation.PushAsync(new LoginPage(false));
            return true;
        }

        /// <summary>
        /// Each trigger shows its alert only while viewModel.Status equals its value; when Status
        /// changes, the trigger reverts IsVisible. Since Status holds one value at a time, at most
        /// one of these triggers is active.
        /// </summary>
        void InitializeAlertTriggers()
        {
            // Matches FormStatus.PasswordInHistory, which the submit sets when the server rejects
            // a reused password.
            Alert_PasswordInHistory.Triggers.Add(new DataTrigger(typeof(Controls.AlertMessage))
            {
                Binding = new Binding(nameof(viewModel.Status), source: viewModel),
                Value = SetNewPasswordViewModel.FormStatus.PasswordInHistory,
                Setters =
                {
                    new Setter
                    {
                        Property = IsVisibleProperty,
                        Value = true
                    }
                }
            });

            // Matches FormStatus.ServerError, which covers both a non-success HTTP status and the
            // Failed_PasswordNeedsUpdate reply.
            Alert_ServerError.Triggers.Add(new DataTrigger(typeof(Controls.AlertMessage))
            {
                Binding = new Binding(nameof(viewModel.Status), source: viewModel),
                Value = SetNewPasswordViewModel.FormStatus.ServerError,
                Setters =
                {
                    new Setter
                    {
                        Property = IsVisibleProperty,
                        Value = true
                    }
                }
            });

            // Matches FormStatus.Exception, which is set by the catch blocks.
            Alert_Exception.Triggers.Add(new DataTrigger(typeof(Controls.AlertMessage))
            {
                Binding = new Binding(nameof(viewModel.Status), source: viewModel),
                Value = SetNewPasswordViewModel.FormStatus.Exception,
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

        #region Form Verification

        /// <summary>
        /// Validates the user form.
        /// </summary>
        /// <returns><c>true</c>, if form is valid, <c>false</c> otherwise.</returns>
        private bool FormIsValid()
        {
            // Validate returns the input, which is assigned back so the view model raises change
            // notifications and the bound error messages refresh.
            viewModel.NewPassword = ValidationHelper.Validate(viewModel.NewPassword);
            viewModel.ConfirmPassword = ValidationHelper.Validate(viewModel.ConfirmPassword);

            // The form is valid only when both inputs pass their rules and a final match check on
            // the validated values also succeeds.
            return viewModel.NewPassword.IsValid &&
                viewModel.ConfirmPassword.IsValid &&
                IsConfirmPasswordValid();
        }

        /// <summary>
        /// Both values are compared after trimming, and a null, empty or whitespace-only value in
        /// either one fails. For example, "abc " and " abc" match, while "abc" and "abC" do not. On
        /// failure, the mismatch message is added to ConfirmPassword.Errors and the input is marked
        /// invalid.
        /// </summary>
        bool IsConfirmPasswordValid()
        {
            if (string.IsNullOrWhiteSpace(viewModel.ConfirmPassword.Value) ||
                string.IsNullOrWhiteSpace(viewModel.NewPassword.Value) ||
                viewModel.ConfirmPassword.Value.Trim() != viewModel.NewPassword.Value.Trim())
            {
                viewModel.ConfirmPassword.Errors.Add(ContentProvider.Current.Dictionaries["setNewPasswordPage.validationErrors.passwordsNotMatchMessage"]);
                viewModel.ConfirmPassword.IsValid = false;
                return false;
            }
            else
            {
                return true;
            }
        }

        #endregion

        /// <summary>
        /// Toggles plain-text display, then moves the cursor to the end of the text. The move runs
        /// from a 5 ms timer that returns false, so it fires once; a null Text puts the cursor at
        /// 0.
        /// </summary>
        void ShowNewPasswordIconTapped(object sender, EventArgs e)
        {
            DisplayNewPassword = !DisplayNewPassword;
            Device.StartTimer(TimeSpan.FromMilliseconds(5), () =>
            {
                NewPassword.CursorPosition = NewPassword.Text?.Length ?? 0;
                return false;
            });
        }

        /// <summary>
        /// Works the same way as the new-password toggle, but acts on the confirm entry and its
        /// display flag.
        /// </summary>
        void ShowConfirmPasswordIconTapped(object sender, EventArgs e)
        {
            DisplayConfirmPassword = !DisplayConfirmPassword;
            Device.StartTimer(TimeSpan.FromMilliseconds(5), () =>
            {
                ConfirmPassword.CursorPosition = ConfirmPassword.Text?.Length ?? 0;
                return false;
            });
        }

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
                // Invalid input ends the attempt here; the entries already carry their refreshed
                // error messages.
                return;
            }

            // Without a connection, the reconnection popup is pushed with its default animation
            // and no request is made.
            if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
            {
                await PopupNavigation.Instance.PushAsync(new RecconectionConnectionBar());
                return;
            }

            // Logs the same event and counters as the constructor's submit action, through the
            // aliased analytics provider.
            AppCenterAnalytic.Current.LogEvent("submit_set_new_password_form", new System.Collections.Generic.Dictionary<string, string> { { "totalsubmitnewpassword", "1" }, { "totalSubmissions", "1" } });

            this.viewModel.IsBusy = true;
            this.ConfirmPassword.IsEnabled = false;
            // Hides any earlier alert before the new request starts.
            this.viewModel.Status = SetNewPasswordViewModel.FormStatus.Hidden;

            try
            {
                var client = App.Container.Resolve<IRestClient>();
                var username = Application.Current.Properties[UserSettingsConstants.UsernameForPasswordReset] as string;
                // The body carries username, the new password trimmed of outer whitespace, and
                // refreshAuthorization set to false.
                var response = await client.PostAsync(UrlConstants.Account.SetPassword, new
                {
                    username = username,
                    newPassword = this.viewModel.NewPassword.Value.Trim(),
                    refreshAuthorization = false
                });

                if (response.IsSuccessStatusCode)
                {
                    // A "null" body gives a null model, so the Status check below throws into the
                    // catch.
                    var loginResponseModel = JsonConvert.DeserializeObject<LoginResponseModel>(await response.Content.ReadAsStringAsync());
                    // A reused password shows the history alert and leaves the user on this page.
                    if (loginResponseModel.Status == LoginStatus.PasswordInHistory)
                    {
                        this.viewModel.Status = SetNewPasswordViewModel.FormStatus.PasswordInHistory;
                        return;
                    }
                    else if (loginResponseModel.Status == LoginStatus.Failed_PasswordNeedsUpdate)
                    {
                        this.viewModel.Status = SetNewPasswordViewModel.FormStatus.ServerError;
                        return;
                    }

                    // Stores the auth header and profile only after neither rejection status
                    // matched.
                    AuthenticationService.SetAuthHeader(response);
                    UserProvider.Current.UpdateUserProfile(loginResponseModel.UserProfile);
                    AppCenterAnalytic.Current.LogEvent("new_password_saved");
                    await this.Navigation.PushAsync(new HomePage(true));
                }
                else
                {
                    // Any non-success HTTP status shows the server-error alert.
                    this.viewModel.Status = SetNewPasswordViewModel.FormStatus.ServerError;
                }
            }
            catch (Exception ex)
            {
                // Any exception in the try shows the exception alert and is handed to the error
                // handler.
                this.viewModel.Status = SetNewPasswordViewModel.FormStatus.Exception;
                ErrorHandlerService.ShowExceptionStackTrace(ex);
            }
            finally
            {
                // Restores the busy flag and the confirm entry whichever way the try ends.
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
            // Ignores the typed value and runs the full match check, including the error it adds
            // to ConfirmPassword on a mismatch.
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
            // Executes the same SubmitCommand that the confirm entry's Completed handler uses.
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
            // The entry width minus a 10-unit margin minus the icon width; for a 300-wide entry
            // and a 24-wide icon, this gives 266.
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
            // Half the entry height minus half the icon height; for a 40-high entry and a 24-high
            // icon, this gives 8.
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
            // Uses the same margin arithmetic as the new-password icon, measured against the
            // confirm icon.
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
            // Uses the same vertical centring as the new-password icon, measured against the
            // confirm icon.
            return (view.Height / 2) - (StyleHelper.GetActualRelativeHeight(parent, this.ShowConfirmPasswordIcon) / 2);
        }
    }
}
