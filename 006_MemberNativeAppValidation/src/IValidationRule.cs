/*
 * Contract each rule implements: check one value and expose its failure message.
 */
namespace Member.NativeApp.Validation
{
    public interface IValidationRule<T>
    {
        string ValidationMessage { get; set; }

        bool Validate(T value);
    }
}
