/*
 * Passes a non-empty string when the stored regex finds a match anywhere in it.
 */
using System.Text.RegularExpressions;

namespace Member.NativeApp.Validation.Rules
{
    public class MatchRegex : IValidationRule<string>
    {
        public string ValidationMessage { get; set; } = "Please enter a valid value";
        private Regex regex;
        public MatchRegex(Regex regex)
        {
            this.regex = regex;
        }

        public bool Validate(string value)
        {
            // Null or empty text fails even if the pattern would match an empty string.
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            return regex.Match(value).Success;
        }
    }
}
