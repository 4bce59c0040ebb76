/*
 * Holds account message text shown to the user.
 */
namespace Member.NativeApp.Constants
{
    public static class AccountMessages
    {
        public const string TouchIDNoSuportedMessage = "Touch ID is not supported on this device.";
    }
}
