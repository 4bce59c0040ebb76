/*
 * Holds the keys under which the username, password-reset username, MFA state and biometric
 * choices are stored. Changing a value here leaves data already saved under the old key unread.
 */
namespace Member.NativeApp.Constants
{
    /// <summary>
    /// Keys of values kept in Preferences and Application.Properties.
    /// </summary>
    public static class UserSettingsConstants
    {
        public const string Username = "Username";
        public const string UsernameForPasswordReset = "UsernameForPasswordReset";
        public const string MFAAttempts = "MFAAttempts";
        public const string MFASessionid = "MFASessionid";
        public const string IsTouchIDEnabled = "IsTouchIDEnabled";
        public const string IsFaceIDEnabled = "IsFaceIDEnabled";
    }
}
