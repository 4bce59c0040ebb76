/*
 * Code-behind for the sign-in page. It builds a LoginViewModel whose login action validates the
 * form, checks maintenance mode, app updates and connectivity, and calls AuthenticationService.
 * The resulting LoginResponseModel goes to ProcessingAuthenticationResponse, which either
 * navigates to a follow-up page or sets viewModel.AuthenticationStatus. Alert controls react to
 * that status through DataTriggers, so the status value is the only link between the sign-in logic
 * and the visible error alerts. Biometric sign-in reads the username stored in Preferences,
 * prompts through CrossFingerprint, fetches the profile and reuses the same response handling.
 * IsBusy is set and cleared around each network step, and the password input is replaced with an
 * empty one whenever the page disappears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using SELREBEX.Foundation.Member.DataContracts.Account;
using Member.NativeApp.Constants;
using Member.NativeApp.Content;
using Member.NativeApp.Exceptions;
using Member.NativeApp.Helpers;
using Member.NativeApp.Models.Enum;
using Member.NativeApp.RestClient;
using Member.NativeApp.Services;
using Member.NativeApp.ViewModels;
using Member.NativeApp.Views.Controls;
using Member.NativeApp.Views.Popups;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.VisualElement;
using DataTrigger = Xamarin.Forms.DataTrigger;
using Device = Xamarin.Forms.Device;
using Launcher = Xamarin.Essentials.Launcher;
using Setter = Xamarin.Forms.Setter;
using System.Net;

namespace Member.NativeApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : MemberBasePage
    {
        /// <summary>
        /// Created once in the constructor and shared by every handler. It is the form's
        /// BindingContext and the binding source of every alert trigger.
        /// </summary>
        private LoginViewModel viewModel;
        private bool sessionExpired;
        private bool useAutoAuthentication;
        private bool displayPassword;
        private bool biometricAuth;

        /// <summary>
        /// These four properties raise OnPropertyChanged only when the value really changes.
        /// BindingContext is the page itself, so XAML bindings on them refresh.
        /// </summary>
        public bool SessionExpired
        {
            get
            {
                return sessionExpired;
            }
            set
            {
                if (sessionExpired == value)
                    return;

                sessionExpired = value;
                OnPropertyChanged(nameof(SessionExpired));
            }
        }

        public bool UseAutoAuthentication
        {
            get
            {
                return useAutoAuthentication;
            }
            set
            {
                if (useAutoAuthentication == value)
                    return;

                useAutoAuthentication = value;
                OnPropertyChanged(nameof(UseAutoAuthentication));
            }
        }

        public bool DisplayPassword
        {
            get
            {
                return displayPassword;
            }
            set
            {
                if (displayPassword == value)
                    return;

                displayPassword = value;
                OnPropertyChanged(nameof(DisplayPassword));
            }
        }

        /// <summary>
        /// Set to true only after a successful biometric prompt, and never reset in this page. It
        /// selects which invalid-credentials message text is shown.
        /// </summary>
        public bool BiometricAuth
        {
            get
            {
                return biometricAuth;
            }
            set
            {
                if (biometricAuth == value)
                    return;

                biometricAuth = value;
                OnPropertyChanged(nameof(BiometricAuth));
            }
        }

        /// <summary>
        /// Passes false for auto-authentication, so a page built this way never starts the
        /// biometric prompt on its own.
        /// </summary>
        public LoginPage(bool sessionExpired) : this(sessionExpired, false)
        {
        }

        public LoginPage(bool sessionExpired, bool useAutoAuthentication)
        {
            InitializeComponent();

            // Dismisses any popups still open from earlier screens so they do not cover the
            // sign-in form.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                PopupNavigation.Instance.PopAllAsync();

            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);

            // Starts hidden. OnAppearing shows it when SessionExpired is true.
            SessionExpiredMessage.IsVisible = false;
            UseAutoAuthentication = useAutoAuthentication;
            SessionExpired = sessionExpired;

            // bool.ToString().ToLower() yields "true" or "false" for the session_expired analytics
            // value.
            var dictionaryEvents = new Dictionary<string, string>
            {
                { "session_expired", sessionExpired.ToString().ToLower() },
                { "totalViewSignIns", "1" }
            };
            AnalyticProvider.Current.LogEvent("view_sign_in", dictionaryEvents);
            AnalyticProvider.Current.LogScreenView("Login");

            // The page binds to itself for its own properties. The login form gets the view model
            // as its own BindingContext just below.
            BindingContext = this;

            // Starts a content reload when no dictionaries are loaded. Each dictionary lookup
            // below uses ?. and ?? so the English fallback text is used while Dictionaries is
            // null.
            if (ContentProvider.Current.NoDictionariesData)
                App.RefreshContent();

            // Three delegates go to the view model. The first runs the password sign-in. The
            // second only clears IsBusy when handed an exception. The third starts biometric
            // sign-in with alerts allowed. The lambdas read viewModel only when they run, after
            // the assignment has completed.
            LoginForm.BindingContext = viewModel = new LoginViewModel(async () =>
            {
                try
                {
                    // Maintenance mode is checked first. When CheckMaintenanceMode has already
                    // pushed the maintenance page, the attempt ends here, and its finally block
                    // has already cleared IsBusy.
                    if (await CheckMaintenanceMode())
                        return;

                    // A required app update also ends the attempt before any credentials are sent.
                    var updateApp = new UpdateApp();
                    if (updateApp != null)
                    {
                        await updateApp.CheckUpdates();
                        if (updateApp.UpdateRequired)
                            return;
                    }

                    if (viewModel.IsBusy)
                        return;

                    // Resets the status to None so every alert trigger stops matching and the
                    // previous error hides before the new attempt.
                    viewModel.AuthenticationStatus = AuthStatus.None;

                    // FormIsValid assigns validated copies back to both inputs. An empty username
                    // or password stops here with its message shown.
                    if (!FormIsValid())
                        return;

                    // When offline, shows the reconnection bar and stops without changing
                    // AuthenticationStatus, so no alert appears.
                    if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                    {
                        await PopupNavigation.Instance.PushAsync(new RecconectionConnectionBar());
                        return;
                    }

                    var dictionatyEvents = new Dictionary<string, string>
                    {
                        { "totalSubmitSignInForm", "1" },
                        { "totalSubmissions", "1" }
                    };
                    AnalyticProvider.Current.LogEvent("submit_sign_in_form", dictionatyEvents);

                    viewModel.IsBusy = true;
                    // The username is trimmed and lower-cased. The password is only trimmed and
                    // kept in TrimPassword, because ProcessingAuthenticationResponse passes it on
                    // after a successful login.
                    var userName = viewModel.UserName.Value.Trim().ToLower();
                    viewModel.TrimPassword = viewModel.Password.Value.Trim();

                    // For exactly these two usernames, App.ServerHost is switched to DmzHost and
                    // content is reloaded before the login call is made.
                    if (userName == "user708" || userName == "user709")
                    {
                        App.ServerHost = UrlConstants.DmzHost;
                        await App.RefreshContent();
                    }

                    var responseResponseModel =
                        await AuthenticationService.LoginAndSetHeader(userName, viewModel.TrimPassword);

                    // A non-OK HTTP status or a MaintenanceMode login status becomes an exception.
                    // The catch below turns it into the Exception alert.
                    if (responseResponseModel.StatusCode != HttpStatusCode.OK || responseResponseModel.Status == LoginStatus.MaintenanceMode)
                        throw new Exception("Server error");

                    await ProcessingAuthenticationResponse(responseResponseModel);
                }
                catch (Exception exception)
                {
                    // Every failure on this path, connectivity-independent, ends in the
                    // Exception alert. The finally block always clears IsBusy,
                    // including after the early returns above.
                    viewModel.AuthenticationStatus = AuthStatus.Exception;
                    ErrorHandlerService.ShowExceptionStackTrace(exception, null);
                }
                finally
                {
                    viewModel.IsBusy = false;
                }
            }, (ex) =>
            {
                // Error callback handed to the view model: it only releases the busy state and
                // shows nothing.
                viewModel.IsBusy = false;
            }, async () =>
            {
                // true lets ValidateTouchID ask the user when no username is stored, because this
                // path runs from a user action.
                await SignInWithTouchID(true);
            })
            {
                // Both inputs carry one IsRequired rule with a localized message, defaulting to
                // "Required", and share the standard focus-out validation.
                UserName = new Validation.ValidatedInput<string>
                {
                    ValidationRules = new List<Validation.IValidationRule<string>>
                    {
                        new Validation.Rules.IsRequired<string>
                        {
                            ValidationMessage = ContentProvider.Current.Dictionaries?["loginPage.validationErrors.usernameIsRequiredErrorMessage"] ??  "Required"
                        }
                    },
                    FocusOut = Helpers.FormsValidationHelper.DefaultEntryFocusOut
                },
                Password = new Validation.ValidatedInput<string>
                {
                    ValidationRules = new List<Validation.IValidationRule<string>>
                    {
                        new Validation.Rules.IsRequired<string>
                        {
                            ValidationMessage = ContentProvider.Current.Dictionaries?["loginPage.validationErrors.passwordIsRequiredErrorMessage"] ?? "Required"
                        }
                    },
                    FocusOut = Helpers.FormsValidationHelper.DefaultEntryFocusOut
                }
            };

            // Places the eye icon inside the Password entry: X = entry width − 10 − icon width,
            // and Y centers it vertically. Example: a 300×44 entry with a 24×24 icon gives X = 266
            // and Y = 10.
            RelativeLayout.SetXConstraint(ShowPasswordIcon, Constraint.RelativeToView(Password, (parent, view) => view.Width - 10 - StyleHelper.GetActualRelativeWidth(parent, ShowPasswordIcon)));
            RelativeLayout.SetYConstraint(ShowPasswordIcon, Constraint.RelativeToView(Password, (parent, view) => view.Height / 2 - StyleHelper.GetActualRelativeHeight(parent, ShowPasswordIcon) / 2));
            // Stretches the Password entry to the full width of its parent layout, which the icon
            // position above depends on.
            RelativeLayout.SetWidthConstraint(Password, Constraint.RelativeToParent(parent => parent.Width));

            // Return on the username field moves focus to the password. Return on the password
            // field executes the view model's LoginCommand.
            Username.Completed += (s, e) => Password.Focus();
            Password.Completed += (s, e) => viewModel.LoginCommand.Execute(null);


            // Must run after viewModel is assigned, because each trigger binds to it as its
            // source.
            InitializeAlertTriggers();

            // Both this call and the maintenance check are async and keep running after the
            // constructor returns. Either may prompt or navigate before the user types anything.
            InitializeTouchId();

            CheckMaintenanceMode();
        }

        /// <summary>
        /// On iOS, PageDisappearing is also attached to the app's sleep event, so the password is
        /// cleared when the app is backgrounded while this page shows.
        /// </summary>
        protected override void OnAppearing()
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                App.OnSleepEventHandler = (EventHandler)Delegate.Combine(App.OnSleepEventHandler, new EventHandler(PageDisappearing));
            }

            if (SessionExpired)
            {
                ShowSessionExpiredMessage();
            }

            base.OnAppearing();
        }

        /// <summary>
        /// Both platforms clear the password here. Only iOS detaches the sleep handler, because
        /// only iOS attached it. Delegate.Remove works with a fresh delegate because delegates
        /// compare equal by target and method.
        /// </summary>
        protected override void OnDisappearing()
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                PageDisappearing(this, null);
                App.OnSleepEventHandler = (EventHandler)Delegate.Remove(App.OnSleepEventHandler, new EventHandler(PageDisappearing));
            }
            else
            {
                PageDisappearing(this, null);
            }

            base.OnDisappearing();
        }

        /// <summary>
        /// Returning true consumes the hardware back button, so it cannot leave the sign-in page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        /// <summary>
        /// Shows the session-expired banner for 4 seconds. The timer callback returns false, so it
        /// fires only once.
        /// </summary>
        public void ShowSessionExpiredMessage()
        {
            SessionExpiredMessage.IsVisible = true;

            Device.StartTimer(TimeSpan.FromSeconds(4), () =>
            {
                SessionExpiredMessage.IsVisible = false;
                return false;
            });
        }

        /// <summary>
        /// Looks up cookies for UrlConstants.Host. Each cookie whose name equals AuthCookieName
        /// adds its value to the client as a header.
        /// </summary>
        private void SetAuth(CookieContainer cookies, IRestClient client)
        {
            var uri = new Uri(UrlConstants.Host);
            foreach (Cookie item in cookies.GetCookies(uri).Cast<Cookie>())
            {
                if (item.Name == AuthenticationService.AuthCookieName)
                {
                    client.AddHeader("Auhtorization", item.Value);
                }
            }
        }

        /// <summary>
        /// Biometric sign-in. displayAlert is true from the button and false from the automatic
        /// start in InitializeTouchId. The username comes from Preferences, and the sensor type
        /// chooses the error and lock messages.
        /// </summary>
        private async Task SignInWithTouchID(bool displayAlert)
        {
            var username = Preferences.Get(UserSettingsConstants.Username, string.Empty);
            var biometricType = await CrossFingerprint.Current.GetAuthenticationTypeAsync();

            // The && short-circuits, so ShowTouchIDButton is awaited only after ValidateTouchID
            // returns true.
            if (await ValidateTouchID(displayAlert) && await ShowTouchIDButton(displayAlert))
            {
                // Masks everything after the third character in the prompt. Example: "johnsmith"
                // has Substring(3) "nsmith", which becomes "joh******" and replaces [username] in
                // the text.
                var message = (ContentProvider.Current.Dictionaries?["loginPage.touchIDSignInMessage"] ?? "Sign in as [username]")
                    .Replace("[username]", username.Replace(username.Substring(3), "******"));

                var authenticate = await CrossFingerprint.Current.AuthenticateAsync(message);

                if (authenticate.Authenticated)
                {
                    try
                    {
                        // Status becomes Success before the profile request. No alert listens for
                        // Success, so any earlier alert hides.
                        viewModel.IsBusy = true;
                        viewModel.AuthenticationStatus = AuthStatus.Success;

                        var analyticsEvents = new Dictionary<string, string>
                        {
                            { "totalBioFormSubmits", "1" },
                            { "totalSubmissions", "1" }
                        };
                        AnalyticProvider.Current.LogEvent("submit_sign_in_form_biometric", analyticsEvents);

                        // The username is placed in the view model because the response handling
                        // reads it for password-reset and MFA navigation. BiometricAuth switches
                        // the invalid-credentials message.
                        viewModel.UserName.Value = username;
                        BiometricAuth = true;
                        var responseLoginModel = await AuthenticationService.RetrieveProfile(username);

                        await ProcessingAuthenticationResponse(responseLoginModel);
                    }
                    catch (AuthWithToucIDException)
                    {
                        // A face sensor gets the Face ID text. Otherwise iOS gets the Touch ID
                        // text and Android the fingerprint text. Other platforms return silently,
                        // and the finally block still clears IsBusy.
                        if (biometricType == AuthenticationType.Face)
                        {
                            await DisplayAlert("Authentication error", ContentProvider.Current.Dictionaries?["loginPage.faceIDSignInErrorMessage"] ?? "Face ID authentication failed. Please login with your username and password.", "OK");
                            return;
                        }

                        switch (Xamarin.Forms.Device.RuntimePlatform)
                        {
                            case Xamarin.Forms.Device.iOS:
                                await DisplayAlert("Authentication error", ContentProvider.Current.Dictionaries?["loginPage.touchIDSignInErrorMessage"] ?? "Touch ID authentication failed. Please login with your username and password.", "OK");
                                return;

                            case Xamarin.Forms.Device.Android:
                                await DisplayAlert("Authentication error", ContentProvider.Current.Dictionaries?["loginPage.fingerprintSignInErrorMessage"] ?? "Fingerprint authentication failed. Please login with your username and password.", "OK");
                                return;

                            default:
                                return;
                        }
                    }
                    catch (Exception exception)
                    {
                        ErrorHandlerService.ShowExceptionStackTrace(exception, null);
                        viewModel.AuthenticationStatus = AuthStatus.Exception;
                    }
                    finally
                    {
                        viewModel.IsBusy = false;
                    }

                    // Ends a prompt that succeeded, so the lock handling below runs only for
                    // failed prompts.
                    return;
                }

                // A fingerprint failure that was neither cancelled nor a fallback request locks
                // biometric sign-in for one minute through a one-shot timer, then explains how to
                // unlock it. Face failures never set the lock.
                if (authenticate.Status != FingerprintAuthenticationResultStatus.Canceled
                    && authenticate.Status != FingerprintAuthenticationResultStatus.FallbackRequested
                    && biometricType == AuthenticationType.Fingerprint)
                {
                    viewModel.ToucIDIsLock = true;

                    Device.StartTimer(TimeSpan.FromMinutes(1), () =>
                    {
                        viewModel.ToucIDIsLock = false;
                        return false;
                    });

                    await DisplayTouchIdIsLockAlert();
                }
            }
        }

        /// <summary>
        /// Returns true at once when a username is stored. Without one, the silent path returns
        /// false, and the alert path asks the user and uses the alert's result.
        /// </summary>
        private async Task<bool> ValidateTouchID(bool displayAlert)
        {
            var hasData = Preferences.Get(UserSettingsConstants.Username, string.Empty);
            var biometricType = await CrossFingerprint.Current.GetAuthenticationTypeAsync();
            var isTouchID = biometricType == AuthenticationType.Fingerprint;
            string message;

            if (string.IsNullOrWhiteSpace(hasData))
            {
                if (displayAlert)
                {
                    message = AccountMessages.TouchIDNoSuportedMessage;
                    // Face and fingerprint sensors get their own dictionary message when one
                    // exists. Any other type keeps AccountMessages.TouchIDNoSuportedMessage.
                    switch (biometricType)
                    {
                        case AuthenticationType.Face:
                            message = ContentProvider.Current.Dictionaries?["loginPage.facialRecognitionValidationMessage"] ?? message;
                            break;

                        case AuthenticationType.Fingerprint:
                            message = isTouchID ? ContentProvider.Current.Dictionaries?["loginPage.touchIDValidationMessage"] ?? message : ContentProvider.Current.Dictionaries?["loginPage.fingerprintValidationMessage"] ?? message;
                            break;
                    }

                    var answer = await DisplayAlert(ContentProvider.Current.Dictionaries?["loginPage.biometricAuthenticationValidationTitle"] ?? "Sign in", message, ContentProvider.Current.Dictionaries?["loginPage.biometricAuthenticationValidationCancelText"] ?? "Not now", ContentProvider.Current.Dictionaries?["loginPage.biometricAuthenticationValidationConfirmText"] ?? "Sign in");
                    if (!answer)
                        return false;
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Runs after the update check. Shows the Touch ID container for an available fingerprint
        /// sensor, otherwise the Face ID container for an available face sensor, and then
        /// optionally signs in without prompting alerts.
        /// </summary>
        private async Task InitializeTouchId()
        {
            var updateApp = new UpdateApp();
            if (updateApp != null)
            {
                await updateApp.CheckUpdates();
                if (updateApp.UpdateRequired)
                    return;
            }

            var biometricType = await CrossFingerprint.Current.GetAuthenticationTypeAsync();
            // false asks for availability of the biometric sensor itself, without alternative
            // authentication such as a device passcode.
            var isAvailable = await CrossFingerprint.Current.IsAvailableAsync(false);

            var biometricTypeTouchID = isAvailable && biometricType == AuthenticationType.Fingerprint;
            TouchIDContainer.IsVisible = biometricTypeTouchID;

            var biometricTypeFaceId = isAvailable && biometricType == AuthenticationType.Face;
            // When the fingerprint container is shown, the face container is left as it is.
            if (!biometricTypeTouchID)
            {
                FaceIDContainer.IsVisible = biometricTypeFaceId;
            }

            // The | binds tighter than &&, so this reads as auto-authentication AND (fingerprint
            // OR face). Example: auto true, face true, fingerprint false gives true.
            if (UseAutoAuthentication && biometricTypeTouchID | biometricTypeFaceId)
            {
                await SignInWithTouchID(false);
            }
        }

        /// <summary>
        /// Shared by password and biometric sign-in. Each LoginStatus either navigates or sets
        /// AuthenticationStatus. A status not listed leaves AuthenticationStatus as it was: None
        /// after a password submit, Success after a biometric one.
        /// </summary>
        private async Task ProcessingAuthenticationResponse(LoginResponseModel responseResult)
        {
            switch (responseResult.Status)
            {
                case LoginStatus.UserForcePasswordChange:
                    await Navigation.PushAsync(new UpdateCredentialsPage());
                    break;

                case LoginStatus.UserPasswordExpired:
                    // Stores the username where OnResendEmailButtonClick reads it later.
                    Application.Current.Properties[UserSettingsConstants.UsernameForPasswordReset] = viewModel.UserName.Value;
                    await Navigation.PushAsync(new SetNewPasswordPage());
                    break;
                // The username is stored for the resend action. InvalidPasswordAttempt is the
                // value that Alert_PasswordLockout's trigger matches.
                case LoginStatus.LoginRequiringQuestionsAnswer:
                    Application.Current.Properties[UserSettingsConstants.UsernameForPasswordReset] = viewModel.UserName.Value;
                    viewModel.AuthenticationStatus = AuthStatus.InvalidPasswordAttempt;
                    break;

                // UserLockout shows Alert_UserLockout. PasswordLockout shows Alert_NotActive. The
                // alert names and the status names do not line up one to one.
                case LoginStatus.SuspendedUserAccount:
                    viewModel.AuthenticationStatus = AuthStatus.UserLockout;
                    break;
                case LoginStatus.UserIsLocked:
                    viewModel.AuthenticationStatus = AuthStatus.PasswordLockout;
                    break;

                // Besides the status, opens the site host through the system launcher.
                case LoginStatus.UserIsInactive:
                    viewModel.AuthenticationStatus = AuthStatus.UserInactive;
                    await Launcher.OpenAsync(new Uri(UrlConstants.Host));
                    break;
                case LoginStatus.Ok:
                    // The profile is stored and tracked before SuccessLoginActionAsync gets the
                    // username and the trimmed password. The username field is cleared only after
                    // that call returns.
                    UserProvider.Current.UpdateUserProfile(responseResult.UserProfile);
                    AnalyticProvider.Current.TrackUserInfo(responseResult.UserProfile);

                    viewModel.AuthenticationStatus = AuthStatus.Success;
                    await AuthenticationService.SuccessLoginActionAsync(viewModel.UserName.Value, viewModel.TrimPassword, false);
                    viewModel.UserName.Value = string.Empty;
                    break;
                case LoginStatus.InvalidPassword:
                case LoginStatus.UserNotFound:
                    // Clears the typed password by replacing the input with a new one that keeps
                    // only the rules and the focus-out handler.
                    viewModel.Password = new Validation.ValidatedInput<string>
                    {
                        ValidationRules = viewModel.Password.ValidationRules,
                        FocusOut = viewModel.Password.FocusOut
                    };

                    // Picks the biometric or the normal message. When dictionaries are missing,
                    // the lookup yields null.
                    Alert_InvalidCredentials.Message = BiometricAuth
                        ? ContentProvider.Current.Dictionaries?["loginPage.validationErrors.biometricAuthInvalidCredentialsErrorMessage"]
                        : ContentProvider.Current.Dictionaries?["loginPage.validationErrors.invalidCredentialsErrorMessage"];

                    // Both credential failures share the InvalidCredentials status, because
                    // that status is what the invalid-credentials alert trigger listens for.
                    viewModel.AuthenticationStatus = AuthStatus.InvalidCredentials;
                    break;
                case LoginStatus.UserHasMfa:
                    // The MFA session id is saved only when present. The MFA page receives the
                    // username directly.
                    if (!string.IsNullOrEmpty(responseResult.MFASessionId))
                    {
                        Application.Current.Properties[UserSettingsConstants.MFASessionid] = responseResult.MFASessionId;
                    }
                    await Navigation.PushAsync(new MFAVerificationPage(viewModel.UserName.Value));
                    break;
            }
        }

        /// <summary>
        /// Replacing the whole input, rather than only its Value, also drops any validation state.
        /// The same pattern is used after failed credentials and on resend.
        /// </summary>
        private void PageDisappearing(object sender, EventArgs e)
        {
            viewModel.Password = new Validation.ValidatedInput<string>
            {
                ValidationRules = viewModel.Password.ValidationRules,
                FocusOut = viewModel.Password.FocusOut
            };
        }

        /// <summary>
        /// One trigger per alert, each keyed to a single AuthenticationStatus value. When the
        /// status moves to another value, the trigger's setter is undone and that alert hides
        /// again.
        /// </summary>
        private void InitializeAlertTriggers()
        {
            Alert_InvalidCredentials.Triggers.Add(new DataTrigger(typeof(AlertMessage))
            {
                Binding = new Binding("AuthenticationStatus", source: viewModel),
                Value = AuthStatus.InvalidCredentials,
                Setters = {
                    new Setter
                    {
                        // Read once when the trigger is built, while BiometricAuth is still false.
                        // So this alert shows on InvalidCredentials for both sign-in paths, and
                        // only its message differs.
                        Property = IsVisibleProperty,
                        Value = !BiometricAuth
                    }
                }
            });

            Alert_NotActive.Triggers.Add(new DataTrigger(typeof(AlertMessage))
            {
                Binding = new Binding("AuthenticationStatus", source: viewModel),
                Value = AuthStatus.PasswordLockout,
                Setters = {
                    new Setter {
                        Property = IsVisibleProperty,
                        Value = true
                    }
                }
            });

            Alert_UserLockout.Triggers.Add(new DataTrigger(typeof(AlertMessage))
            {
                Binding = new Binding("AuthenticationStatus", source: viewModel),
                Value = AuthStatus.UserLockout,
                Setters = {
                    new Setter {
                        Property = IsVisibleProperty,
                        Value = true
                    }
                }
            });

            Alert_PasswordLockout.Triggers.Add(new DataTrigger(typeof(AlertMessage))
            {
                Binding = new Binding("AuthenticationStatus", source: viewModel),
                Value = AuthStatus.InvalidPasswordAttempt,
                Setters = {
                    new Setter
                    {
                        Property = IsVisibleProperty,
                        Value = true
                    }
                }
            });

            Alert_Exception.Triggers.Add(new DataTrigger(typeof(AlertMessage))
            {
                Binding = new Binding("AuthenticationStatus", source: viewModel),
                Value = AuthStatus.Exception,
                Setters = {
                    new Setter
                    {
                        Property = IsVisibleProperty,
                        Value = true
                    }
                }
            });
        }

        /// <summary>
        /// Hides the banner right away, ahead of the 4-second timer.
        /// </summary>
        private void HideSessionTimeOutMessage(object sender, EventArgs e)
        {
            SessionExpiredMessage.IsVisible = false;
        }

        /// <summary>
        /// Validates both inputs before combining the results, so both fields show their errors in
        /// a single pass. The copies are assigned back so that bindings pick up the new state.
        /// </summary>
        private bool FormIsValid()
        {
            viewModel.UserName = Validation.ValidationHelper.Validate(viewModel.UserName);
            viewModel.Password = Validation.ValidationHelper.Validate(viewModel.Password);
            return viewModel.UserName.IsValid && viewModel.Password.IsValid;
        }

        /// <summary>
        /// Logs two analytics events, then opens the account-creation page through the system
        /// launcher.
        /// </summary>
        private void RegisterAction(object sender, EventArgs e)
        {
            var dictionatyEvents = new Dictionary<string, string>
            {
                { "totalRegisterActions", "1" },
                { "totalExitLinks", "1" }
            };
            AnalyticProvider.Current.LogEvent("redirect_to_register_page", dictionatyEvents);
            AnalyticProvider.Current.LogEvent("registration_intent");

            Launcher.OpenAsync(new Uri(UrlConstants.Account.CreateAccountPage));
        }

        /// <summary>
        /// Toggles password visibility, then moves the cursor to the end after a 5 ms one-shot
        /// delay, once the toggle has applied. Example: text "abc" gives position 3, and null text
        /// gives 0.
        /// </summary>
        private void ShowPasswordIconTapped(object sender, EventArgs e)
        {
            DisplayPassword = !DisplayPassword;

            Device.StartTimer(TimeSpan.FromMilliseconds(5), () =>
            {
                Password.CursorPosition = Password.Text?.Length ?? 0;
                return false;
            });
        }

      
        /// <summary>
        /// The default is the Touch ID text. On iOS a non-fingerprint sensor switches it to Face
        /// ID, and Android uses the fingerprint text. A dictionary message, when present, replaces
        /// the platform text entirely.
        /// </summary>
        private async Task DisplayTouchIdIsLockAlert()
        {
            var biometricType = await CrossFingerprint.Current.GetAuthenticationTypeAsync();
            var isTouchID = biometricType == AuthenticationType.Fingerprint;

            var alertMessage = "Your Touch ID is locked. " + "In order to unlock it, please navigate to your phone's settings and tap General > Passcode. Then, tap Turn Passcode Off and confirm. " + "Once the passcode is disabled, tap Turn Passcode On and then set a passcode";

            switch (Xamarin.Forms.Device.RuntimePlatform)
            {
                case Xamarin.Forms.Device.iOS:
                    if (!isTouchID)
                    {
                        alertMessage = "Your Face ID is locked. " + "In order to unlock it, please navigate to your phone's settings and tap Face ID & Passcode. Then, tap Turn Passcode Off and confirm. " + "Once the passcode is disabled, tap Turn Passcode On and then set a passcode";
                    }
                    break;

                case Xamarin.Forms.Device.Android:
                    alertMessage = "Your Fingerprint is locked. " + "In order to unlock it, please navigate to your phone's settings and tap Security > Screen lock. Then, select Fingerprint and then scan the finger on the sensor to remove it.";
                    break;
            }

            await DisplayAlert(ContentProvider.Current.Dictionaries?["loginPage.biometricAuthenticationLockedTitle"] ?? "Sign in", ContentProvider.Current.Dictionaries?["loginPage.biometricAuthenticationLockedMessage"] ?? alertMessage, ContentProvider.Current.Dictionaries?["loginPage.biometricAuthenticationLockedConfirmationText"] ?? "Ok");
        }

        /// <summary>
        /// Resends the temporary password for the username stored during the password-expired or
        /// questions-answer handling. It clears the password first and uses the page's own IsBusy,
        /// not the view model's. A popup appears only on HTTP success with IsPasswordReset true,
        /// and any exception shows the Exception alert.
        /// </summary>
        private async void OnResendEmailButtonClick(object sender, EventArgs e)
        {
            AnalyticProvider.Current.LogEvent("resend_email");

            string username = Application.Current.Properties[UserSettingsConstants.UsernameForPasswordReset] as string;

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
                        IsBusy = false;

                        var model = JsonConvert.DeserializeObject<ResetPasswordResponseModel>(await response.Content.ReadAsStringAsync());
                        if (model.IsPasswordReset)
                        {
                            await PopupNavigation.Instance.PushAsync(new TemporaryPasswordSuccesfullyResentPopup(), true);
                        }
                    }
                }
                catch (Exception exception)
                {
                    viewModel.AuthenticationStatus = AuthStatus.Exception;
                    ErrorHandlerService.ShowExceptionStackTrace(exception, null);
                }
                finally
                {
                    IsBusy = false;
                }
            }
        }

        private async void ForgotUserNameButton_Clicked(object sender, EventArgs e)
        {
            // Navigation is skipped while a sign-in is running or the button is disabled.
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
        /// Reloads content, then treats missing dictionaries, missing Datasources or the
        /// maintenance flag alike. It clears the username, pushes the maintenance page and returns
        /// true. The finally block releases IsBusy even when RefreshContent throws, and the
        /// exception still reaches the caller.
        /// </summary>
        private async Task<bool> CheckMaintenanceMode()
        {
            viewModel.IsBusy = true;
            try
            {
                await App.RefreshContent();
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
