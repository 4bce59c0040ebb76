namespace Member.NativeApp.Validation.Rules
{
    using System;
    using System.Net.Mail;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Class to validate password.
    /// </summary>
    public class IsPassword : IValidationRule<string>
    {
        /// <summary>
        /// Gets or sets the password format rule that needs to matched
        /// </summary>
        public string ValidationMessage { get; set; } = "Please enter a valid email address";

        public string UserID { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="IsPassword" /> class.
        /// </summary>
        /// <param name="username">userId</param>
        public IsPassword(string username)
        {
            this.UserID = username;
        }

        /// <summary>
        /// Method to validate entered password is in proper format or not.
        /// </summary>
        /// <param name="value">value to be validated</param>
        /// <returns>is valid password or not</returns>
        public bool Validate(string value)
        {
            // Every check below must pass, in order; the first failure returns false.
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            else if (value.Length < 8)
            {
                return false;
            }
            else if (value == "Password1")
            {
                return false;
            }
            else if (!new Regex("[A-Z]").IsMatch(value))
            {
                return false;
            }
            else if (!new Regex("[a-z]").IsMatch(value))
            {
                return false;
            }
            else if (!new Regex("[0-9]").IsMatch(value))
            {
                return false;
            }
            else if (!new Regex("[*|%|~|!|@|$|(|)|\\-|=|[|\\]|{|}|;|:|,|.|?|\\||\"]").IsMatch(value))
            {
                return false;
            }
            else if (value.ToLower().Contains(this.UserID.ToLower()))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
