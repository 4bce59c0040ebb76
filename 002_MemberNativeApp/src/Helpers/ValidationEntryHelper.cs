/*
 * Entry validation checks that count a null value as valid.
 */
using System.Text.RegularExpressions;

namespace Member.NativeApp.Helpers
{
    public static class ValidationEntryHelper
    {
        public static bool ValidateValueAndLength(this string? value, int length)
        {
            // Length counts UTF-16 code units, so a limit of 5 passes "abcde" and fails "abcdef".
            return value == null || value.Length <= length;
        }   
        public static bool ValidateValueByRegex(this string? value, string regexPattert)
        {
            if (value == null)
                return true;
            
            // IsMatch succeeds on a match anywhere in the value unless the pattern is anchored.
            return Regex.IsMatch(value, regexPattert);
        }
    }
}
