/*
 * Adapts any delegate into a rule: Validate returns the delegate's result unchanged, and
 * exceptions it throws reach the caller.
 */
using System;

namespace Member.NativeApp.Validation.Rules
{
    public class Rule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }= "Please enter a valid value";

        private Func<T, bool> rule;
        public Rule(Func<T, bool> rule)
        {
            this.rule = rule;
        }

        public bool Validate(T value)
        {
            return rule.Invoke(value);
        }
    }
}
