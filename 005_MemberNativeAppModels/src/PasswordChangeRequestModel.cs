/*
 * Holds the current and new password strings for a change.
 */
namespace Member.NativeApp.Models
{
    public class PasswordChangeRequestModel
    {
        public string CurrentPassword { get; set; }
        public string NewPassword { get; set; }
    }
}
