/*
 * Unit tests that pin down the member app's validation rules: what each rule's Validate returns
 * for sample inputs, and how ValidationHelper runs a ValidatedInput's rules, gathers failure
 * messages and resets them. The password rule is given the username so that it can refuse a
 * password built on it.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Member.NativeApp.Validation;
using Member.NativeApp.Validation.Rules;
using Xunit;

namespace Member.NativeApp.Tests
{
    public class ValidationRuleTests
    {
        [Theory]
        [InlineData("john.doe@example.com", true)]
        [InlineData("abc@example.com", true)]
        [InlineData("not an email", false)]
        [InlineData(" ", false)]
        public void IsEmail_needs_a_parsable_address(string value, bool valid)
        {
            Assert.Equal(valid, new IsEmail().Validate(value));
        }

        [Theory]
        [InlineData("Secret!42x", true)]
        [InlineData("Sh!4rt", false)]
        [InlineData("Password1", false)]
        [InlineData("nocaps!42x", false)]
        [InlineData("NOLOWER!42", false)]
        [InlineData("NoDigits!xy", false)]
        [InlineData("NoSymbol42x", false)]
        [InlineData("Ocean-2030x", true)]
        [InlineData("(cean!2030x", false)]
        [InlineData("OCEAN!2030)", false)]
        [InlineData("Jdoe!42xyz", false)]
        public void IsPassword_applies_each_strength_rule_and_refuses_the_username(string value, bool valid)
        {
            // The last case differs from the username only in letter case and still fails, so the
            // username check is expected to ignore case.
            Assert.Equal(valid, new IsPassword("jdoe").Validate(value));
        }

        [Fact]
        public void IsRequired_refuses_null_and_blank_text_but_takes_any_other_value()
        {
            Assert.False(new IsRequired<string>().Validate("  "));
            Assert.False(new IsRequired<object>().Validate(null));
            // Zero counts as a present value; only null, or text that is blank, counts as missing.
            Assert.True(new IsRequired<object>().Validate(0));
            Assert.True(new IsRequired<string>().Validate("x"));
        }

        [Fact]
        public void MatchRegex_refuses_empty_text_and_text_that_does_not_match()
        {
            var rule = new MatchRegex(new Regex("^[0-9]{5}$"));
            Assert.True(rule.Validate("12345"));
            Assert.False(rule.Validate("1234a"));
            Assert.False(rule.Validate(""));
        }

        [Fact]
        public void Validate_collects_one_message_per_failed_rule_and_clears_them_once_valid()
        {
            var input = new ValidatedInput<string>
            {
                Value = "",
                ValidationRules = new IValidationRule<string>[] { new IsRequired<string> { ValidationMessage = "req" }, new IsEmail { ValidationMessage = "mail" } }
            };
            ValidationHelper.Validate(input);
            Assert.False(input.IsValid);
            // An empty string fails both rules, so both messages appear, in the order the rules
            // are listed.
            Assert.Equal(new[] { "req", "mail" }, input.Errors.ToArray());

            input.Value = "member@example.com";
            // The array overload revalidates the same input, and the earlier messages must be
            // cleared rather than added to.
            ValidationHelper.Validate(new[] { input });
            Assert.True(input.IsValid);
            Assert.Empty(input.Errors);
        }
    }
}
