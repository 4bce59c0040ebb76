/*
 * Covers the sign-in flows against the session's fake server. Its Store exposes accounts,
 * sessions, temporary passwords and MFA codes, so tests can type what the server issued and check
 * the server state afterwards. Each row of the refusal theory is an account set up for one
 * outcome. Biometric tests switch the shared fake sensor and Preferences, and they turn the sensor
 * off again in finally blocks. The idle-session theory shortens the timer on the SessionManager
 * singleton and reads the navigation stack directly.
 */
using System;
using System.Linq;
using FormsTextPlatform;
using Member.NativeApp.Constants;
using Member.NativeApp.Services;
using Member.NativeApp.Views;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Xamarin.Essentials;
using Xunit;

namespace Member.NativeApp.Tests
{
    public class SignInJobTests
    {
        [Fact]
        public void Sign_in_opens_home_with_a_server_session()
        {
            using var app = new AppSession();
            Assert.Contains("Hi, John!", app.SignIn("jsmith", "Harbor#2024"));
            // A successful sign-in leaves a server-side session for the user, not only the home
            // screen.
            Assert.Contains(app.Store.Sessions.Values, s => s.UserName == "jsmith");
        }

        [Theory]
        [InlineData("jsmith", "Wrong#2024", "loginPage.validationErrors.invalidCredentialsErrorMessage")]
        [InlineData("jsmith", "", "loginPage.validationErrors.passwordIsRequiredErrorMessage")]
        [InlineData("pmiller", "Harbor#2022", "loginPage.validationErrors.passwordSuspendedErrorMessage")]
        [InlineData("sjones", "Granite#2024", "loginPage.validationErrors.accountSuspendedErrorMessage")]
        [InlineData("tbrown", "Willow#2024", null)]
        public void Refused_sign_in_stays_on_the_sign_in_page_with_its_alert(string user, string password, string alert)
        {
            using var app = new AppSession();
            var screen = app.SignIn(user, password);
            Assert.StartsWith("== LoginPage", screen);
            // A null alert marks the account that is sent to the website instead, so the
            // launcher's last target is the server root.
            if (alert != null) Assert.Contains(alert, screen);
            else Assert.Equal(app.Url + "/", Launcher.Opened.Last());
        }

        [Theory]
        [InlineData(AuthenticationType.Fingerprint, "setupTouchIDPage", "TouchID", UserSettingsConstants.IsTouchIDEnabled)]
        [InlineData(AuthenticationType.Face, "setupFaceIDPage", "FaceID", UserSettingsConstants.IsFaceIDEnabled)]
        public void Biometric_sign_in_on_a_later_start_once_enabled_on_the_setup_page(AuthenticationType sensor, string setup, string toggle, string setting)
        {
            // Both preferences start off, so the password sign-in leads to the setup page rather
            // than straight home.
            CrossFingerprint.Set(sensor, true);
            Preferences.Set(UserSettingsConstants.IsTouchIDEnabled, false);
            Preferences.Set(UserSettingsConstants.IsFaceIDEnabled, false);
            try
            {
                using var app = new AppSession();
                Assert.Contains(setup + ".enableButtonText", app.SignIn("jsmith", "Harbor#2024"));
                // The setup page's button opens the toggle in its off state, and tapping the
                // toggle stores the matching preference.
                Assert.Contains($"#{toggle}: off", app.Do($"tap {setup}.enableButtonText"));
                app.Do("tap " + toggle);
                Assert.True(Preferences.Get(setting, false));
                // Closes the privacy-policy popup shown after the toggle. Restart then starts the
                // app again and, with the preference on, reaches the greeting without a typed
                // password.
                app.Do("tap benefits.privacyPolicyPopup.closeButtonText");
                Assert.Contains("Hi, John!", app.Restart());
            }
            finally
            {
                CrossFingerprint.Set(AuthenticationType.None, true);
            }
        }

        [Fact]
        public void Biometric_sign_in_ends_in_an_alert_without_saved_user_when_switched_off_or_locked()
        {
            CrossFingerprint.Set(AuthenticationType.Fingerprint, true);
            // With no saved username but the toggle on, the biometric prompt still appears.
            // Cancelling it shows the fingerprint-off alert, and confirming it leaves the sign-in
            // page in place.
            Preferences.Set(UserSettingsConstants.Username, "");
            Preferences.Set(UserSettingsConstants.IsTouchIDEnabled, true);
            try
            {
                using var app = new AppSession();
                app.Do("tap loginPage.touchIDButton");
                Assert.Contains("androidFingerprintIsOff", app.Do("tap loginPage.biometricAuthenticationValidationCancelText"));
                app.Do("tap OK");
                app.Do("tap loginPage.touchIDButton");
                Assert.StartsWith("== LoginPage", app.Do("tap loginPage.biometricAuthenticationValidationConfirmText"));

                // With a saved user but the toggle off, the button shows the alert at once without
                // a prompt.
                Preferences.Set(UserSettingsConstants.Username, "jsmith");
                Preferences.Set(UserSettingsConstants.IsTouchIDEnabled, false);
                Assert.Contains("androidFingerprintIsOff", app.Do("tap loginPage.touchIDButton"));
                app.Do("tap OK");

                Preferences.Set(UserSettingsConstants.IsTouchIDEnabled, true);
                // With the second argument false, the next button tap ends in the locked
                // confirmation. Restoring the sensor afterwards does not clear the lock, since the
                // following tap shows the locked message.
                CrossFingerprint.Set(AuthenticationType.Fingerprint, false);
                app.Do("tap loginPage.touchIDButton");
                CrossFingerprint.Set(AuthenticationType.Fingerprint, true);
                app.Do("tap loginPage.biometricAuthenticationLockedConfirmationText");
                Assert.Contains("biometricAuthenticationLockedMessage", app.Do("tap loginPage.touchIDButton"));
            }
            finally
            {
                CrossFingerprint.Set(AuthenticationType.None, true);
            }
        }

        [Fact]
        public void Forgot_username_asks_member_id_and_suffix_for_a_shared_email()
        {
            using var app = new AppSession();
            app.Do("tap ForgotUserNameButton");
            app.Do("type EmailInput patel.family@mail.example");
            // The email belongs to more than one member, so the app asks for a member ID and
            // suffix. A suffix that does not match the email is refused, and the matching one
            // sends the confirmation.
            Assert.StartsWith("== EnterMemberIdPage", app.Do("tap forgotUsernamePage.submitButtonText"));
            app.Do("type enterMemberIdPage.memberIdInputPlaceholder M50000005");
            app.Do("type enterMemberIdPage.suffixInputPlaceholder 03");
            Assert.Contains("memberDoesNotMatchTheEmailMessage", app.Do("tap enterMemberIdPage.submitButtonText"));
            app.Do("type enterMemberIdPage.suffixInputPlaceholder 02");
            Assert.StartsWith("== UsernameConfirmationSentPage", app.Do("tap enterMemberIdPage.submitButtonText"));
        }

        [Fact]
        public void Forgot_password_temporary_password_then_new_password_opens_home()
        {
            using var app = new AppSession();
            app.Do("tap ForgotPasswordButton");
            app.Do("type UsernameInput pmiller");
            Assert.StartsWith("== SignInWithTemporaryPasswordPage", app.Do("tap forgotYourPasswordPage.submitButtonText"));
            // TemporaryPassword reads the value the server issued, so the test can show that the
            // resend replaces it.
            var first = app.Store.TemporaryPassword("pmiller");
            Assert.Contains("popup TemporaryPasswordSuccesfullyResentPopup", app.Do("tap signInWithTemporaryPasswordPage.resendEmailButton"));
            app.Do("tap CloseButton");
            Assert.NotEqual(first, app.Store.TemporaryPassword("pmiller"));
            // A misspelled username with the right temporary password is refused as invalid
            // credentials.
            app.Do("type Username pmillr");
            app.Do("type Password " + app.Store.TemporaryPassword("pmiller"));
            Assert.Contains("invalidCredentialsErrorMessage", app.Do("tap signInWithTemporaryPasswordPage.signInButton"));
            app.Do("type Username pmiller");
            app.Do("type Password " + app.Store.TemporaryPassword("pmiller"));
            Assert.StartsWith("== SetNewPasswordPage", app.Do("tap signInWithTemporaryPasswordPage.signInButton"));
            app.Do("type NewPassword Ocean-2030x");
            app.Do("type ConfirmPassword Ocean-2030x");
            Assert.Contains("popup PasswordSuccesfullyChangedPopup", app.Do("tap setNewPasswordPage.submitButton"));
            Assert.StartsWith("== HomePage", app.Do("tap CloseButton"));
            // The new password is saved on the server account, and the account is not left locked.
            var state = app.Store.State(app.Store.Load().Account("pmiller"));
            Assert.Equal("Ocean-2030x", state.Password);
            Assert.False(state.Locked);
        }

        [Fact]
        public void Mfa_counts_a_wrong_code_resends_and_accepts_the_printed_one()
        {
            using var app = new AppSession();
            Assert.StartsWith("== MFAVerificationPage", app.SignIn("rlopez", "Canyon#2024"));
            app.Do("type Code 000000");
            Assert.Contains("invalidSecurityCodeMessage", app.Do("tap mFAVerificationPage.submitButtonText"));
            // One wrong code counts one MFA failure on the server account.
            Assert.Equal(1, app.Store.State(app.Store.Load().Account("rlopez")).MfaFailed);
            Assert.Contains("popup MFASuccesfullyResentPopup", app.Do("tap mFAVerificationPage.resendCodeButtonText"));
            app.Do("tap CloseButton");
            // MfaCode reads the code from the latest resend, which is the one the server now
            // accepts.
            app.Do("type Code " + app.Store.MfaCode("rlopez"));
            Assert.Contains("Hi, Rosa!", app.Do("tap mFAVerificationPage.submitButtonText"));
        }

        [Theory]
        [InlineData("ewilson", "Autumn#2023", "== SetNewPasswordPage")]
        [InlineData("gkim", "Harbor#2024b", "== UpdateCredentialsPage")]
        public void Expired_or_forced_password_leads_to_its_page(string user, string password, string page)
        {
            using var app = new AppSession();
            // One account has an expired password and goes to the new-password page, while the
            // other is forced to update its credentials.
            Assert.StartsWith(page, app.SignIn(user, password));
        }

        [Theory]
        [InlineData("jsmith", "Harbor#2024", null)]
        [InlineData("rlopez", "Canyon#2024", "mfa")]
        [InlineData("ewilson", "Autumn#2023", "new password")]
        public void Idle_session_pushes_the_sign_in_page_with_its_message(string user, string password, string then)
        {
            using var app = new AppSession();
            // Tracking is stopped before the duration is cut to one second, so the tracking
            // started by this sign-in expires while the test is still running; each row reaches
            // home by its own path first.
            SessionManager.Instance.EndTrackSession();
            SessionManager.Instance.SessionDuration = TimeSpan.FromSeconds(1);
            var screen = app.SignIn(user, password);
            if (then == "mfa")
            {
                app.Do("type Code " + app.Store.MfaCode(user));
                screen = app.Do("tap mFAVerificationPage.submitButtonText");
            }
            else if (then == "new password")
            {
                app.Do("type NewPassword Ocean-2030x");
                app.Do("type ConfirmPassword Ocean-2030x");
                app.Do("tap setNewPasswordPage.submitButton");
                screen = app.Do("tap CloseButton");
            }
            Assert.StartsWith("== LoginPage", screen);
            var pages = TextPlatform.Invoke(() => TextPlatform.App.MainPage.Navigation.NavigationStack.ToList());
            // The expired sign-in page is pushed on top of home rather than replacing it, so the
            // stack holds both, with a LoginPage marked SessionExpired last.
            Assert.True(pages.Last() is LoginPage { SessionExpired: true });
            Assert.Contains(pages, p => p is HomePage);
        }
    }
}
