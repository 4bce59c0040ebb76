namespace Member.NativeApp.Validation.Rules
{
    using System;
    using System.Net.Mail;

    /// <summary>
    /// The rule to validate email address.
    /// </summary>
    public class IsEmail : IValidationRule<string>
    {
        /// <summary>
        /// Gets or sets the email format rule that needs to be matched
        /// </summary>
        public string ValidationMessage { get; set; } = "Please enter a valid email address";

        /// <summary>
        /// Method to validate entered email is in proper format or not.
        /// </summary>
        /// <param name="value">value to be validated</param>
        /// <returns>is valid email id or not</returns>
        public bool Validate(string value)
        {
            try
            {
                // Null or blank input fails before MailAddress is built.
                if (string.IsNullOrWhiteSpace(value))
                {
                    return false;
                }

                // MailAddress throws FormatException on text it cannot parse, which the catch
                // turns into false.
                var email = new MailAddress(value);

                if (email.User.Length == 0)
                {
                    return false;
                }

                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
