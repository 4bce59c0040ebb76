/*
 * Maps JSON text to AdditionalEligibilityPropertyValues and back for Json.NET. ReadJson compares
 * the token's string, ignoring case, against the boolean literals and three member names, and
 * falls back to Other. WriteJson emits the member name, so any of those names it writes reads back
 * as the same member.
 */
using System;
using SELREBEX.Foundation.Member.DataContracts.UserModels;
using Newtonsoft.Json;

namespace SELREBEX.Foundation.Member.DataContracts.Converters
{
    public class AdditionalEligibilityPropertyValuesConverter : JsonConverter
    {
        /// <summary>
        /// Answers true only for string. Json.NET asks this only of converters registered in
        /// serializer settings, not of ones attached with JsonConverterAttribute.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof (string);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A token that is not a string, such as a number or null, gives null here, which
            // matches none of the checks below and falls through to Other.
            var value = reader?.Value as string;
            // The comparison uses the invariant culture and ignores case, so "true", "TRUE" and
            // "True" all give True.
            if (string.Equals(value, bool.TrueString, StringComparison.InvariantCultureIgnoreCase))
            {
                 return AdditionalEligibilityPropertyValues.True;
            }
            if (string.Equals(value, bool.FalseString, StringComparison.InvariantCultureIgnoreCase))
            {
                return AdditionalEligibilityPropertyValues.False;
            }
            if (string.Equals(value, AdditionalEligibilityPropertyValues.NotAvailable.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                return AdditionalEligibilityPropertyValues.NotAvailable;
            }
            if (string.Equals(value, AdditionalEligibilityPropertyValues.Incomplete.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                return AdditionalEligibilityPropertyValues.Incomplete;
            }
            if (string.Equals(value, AdditionalEligibilityPropertyValues.Completed.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                return AdditionalEligibilityPropertyValues.Completed;
            }
            // Any unmatched text ends here, including the name Other itself.
            return AdditionalEligibilityPropertyValues.Other;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var propertyValue = (AdditionalEligibilityPropertyValues)value;
            // Writes the enum's name as text, so ReadJson maps it back to the same value.
            writer.WriteValue(propertyValue.ToString());
        }
    }
}
