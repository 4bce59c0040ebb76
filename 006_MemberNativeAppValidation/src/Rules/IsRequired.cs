/*
 * Rule that fails null values and null, empty or whitespace-only strings; any other non-null value
 * passes.
 */
namespace Member.NativeApp.Validation.Rules
{
    public class IsRequired<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; } = "Required";

        public bool Validate(T value)
        {
            if (value == null)
            {
                return false;
            }
            // Non-string values such as 0 pass here.
            if (!(value is string text))
            {
                return true;
            }
            return  !string.IsNullOrWhiteSpace(text);
        }
    }
}
