/*
 * Runs each input's rules and records the outcome on the input itself. The single-input overload
 * sets IsValid to true, then evaluates every rule without stopping at the first failure, so Errors
 * collects all failing messages in rule order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Member.NativeApp.Validation
{
    public static class ValidationHelper
    {
        public static IEnumerable<ValidatedInput<T>> Validate<T>(IEnumerable<ValidatedInput<T>> inputs)
        {
            // An empty sequence is returned as is; otherwise the list holds the same, now updated
            // instances.
            if (inputs.Any())
            {
                var validatedInput = new List<ValidatedInput<T>>();
                foreach (var input in inputs)
                {
                    validatedInput.Add(Validate(input));
                }
                return validatedInput;
            }
            else
            {
                return inputs;
            }
        }

        public static ValidatedInput<T> Validate<T>(ValidatedInput<T> input)
        {
            if (input != null)
            {
                input.IsValid = true;
                var errors = new List<string>();
                foreach (var rule in input.ValidationRules)
                {
                    if (!rule.Validate(input.Value))
                    {
                        input.IsValid = false;
                        errors.Add(rule.ValidationMessage);
                    }
                }
                input.Errors = errors;
            }
            return input;
        }
    }
}
