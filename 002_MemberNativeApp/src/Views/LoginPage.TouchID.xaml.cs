/*
 * Decides whether the login page should offer biometric sign-in and, when asked, tells the user
 * why it can't. It reads the saved username and the Touch ID and Face ID flags from Preferences,
 * asks the fingerprint plugin for the sensor type and availability, and checks the view model's
 * ToucIDIsLock flag. Alerts appear only when displayAlert is true; the caller uses the bool to
 * show or hide the button.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Member.NativeApp.Constants;
using Member.NativeApp.Content;
using Member.NativeApp.Views.Controls;
using Member.NativeApp.ViewModels;

namespace Member.NativeApp.Views
{
    public partial class LoginPage : MemberBasePage
    {
        #region Private Methods

        /// <summary>
        /// Returns true only when a username is saved, at least one biometric flag is on, and the
        /// plugin reports the sensor available; every other path returns false.
        /// </summary>
        private async Task<bool> ShowTouchIDButton(bool displayAlert)
        {
            string Username = Preferences.Get(UserSettingsConstants.Username, string.Empty);
            // Queried first because both the lockout check and the alert wording depend on the
            // sensor type.
            AuthenticationType TouchIdType = await CrossFingerprint.Current.GetAuthenticationTypeAsync();

            // Lockout blocks only fingerprint devices; a Face device with the flag set falls
            // through to the normal checks.
            if (viewModel.ToucIDIsLock && TouchIdType == AuthenticationType.Fingerprint)
            {
                //Fingerprint is locked out, give visual feedback
                if (displayAlert)
                    await DisplayTouchIdIsLockAlert();

                return false;
            }

            // The && chain short-circuits, so IsAvailableAsync runs only after a username and an
            // enabled flag are found; false disallows alternative authentication.
            if (!string.IsNullOrEmpty(Username) && (Preferences.Get(UserSettingsConstants.IsTouchIDEnabled, false) || Preferences.Get(UserSettingsConstants.IsFaceIDEnabled, false)) && await CrossFingerprint.Current.IsAvailableAsync(false))
            {
                return true;
            }
            else
            {
                if (displayAlert)
                {
                    // Any other sensor type shows no alert, even when displayAlert is true.
                    if (TouchIdType == AuthenticationType.Fingerprint)
                    {
                        string message = "Touch ID is Off.";
                        // On platforms other than iOS and Android the generic default message is
                        // kept.
                        switch (Device.RuntimePlatform)
                        {
                            case Device.iOS:
                                // A null Dictionaries yields null here, so the hard-coded text is
                                // used instead.
                                message = ContentProvider.Current.Dictionaries?["loginPage.iOSTouchIDIsOffMessage"];
                                if (message == null)
                                    message = "Touch ID is Off. Sign in with your password and go to 'Settings' to turn Touch ID on";
                                break;
                            case Device.Android:
                                message = ContentProvider.Current.Dictionaries?["loginPage.androidFingerprintIsOff"];
                                if (message == null)
                                    message = "Fingerprint Authentication is Off. Sign in with your password and go to 'Settings' to turn on";
                                break;
                        }

                        await DisplayAlert(string.Empty, message, "OK");
                    }
                    else if (TouchIdType == AuthenticationType.Face)
                    {
                        string message = "Face ID is Off.";
                        // Face messages are looked up only when dictionary data exists; otherwise
                        // the generic default is shown.
                        if (!ContentProvider.Current.NoDictionariesData)
                        {
                            switch (Device.RuntimePlatform)
                            {
                                case Device.iOS:
                                    message = ContentProvider.Current.Dictionaries?["loginPage.iOSFaceIDIsOffMessage"];
                                    if (message == null)
                                        message = "loginPage.iOSFaceIDIsOffMessage";
                                    break;
                                case Device.Android:
                                    message = ContentProvider.Current.Dictionaries?["loginPage.androidFaceIDIsOff"];
                                    if (message == null)
                                        message = "loginPage.androidFaceIDIsOff";
                                    break;
                            }
                        }

                        await DisplayAlert(string.Empty, message, "OK");
                    }
                }

                return false;
            }
        }
        #endregion
    }
}
