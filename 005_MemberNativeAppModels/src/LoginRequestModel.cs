/*
 * Holds a user name and password as plain settable strings.
 */
namespace Member.NativeApp.Models
{
    public class LoginRequestModel
    {
        public string UserName { get; set; }
        public string Password { get; set; }

    }
}
