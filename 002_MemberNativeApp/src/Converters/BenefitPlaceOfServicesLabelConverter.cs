/*
 * Turns a place-of-service id into display text for bindings. It reads the id from a
 * PlaceOfServiceResponseModel or a string and compares it, ignoring case, with the three known
 * ids. Any other id is turned into title-cased words by SplitWords. ConvertBack throws, so the
 * converter only suits one-way bindings.
 */
using System;
using System.Globalization;
using System.Text;
using SELREBEX.Foundation.Member.DataContracts.Benefits;
using Xamarin.Forms;

namespace Member.NativeApp.Converters
{
    /// <summary>
    /// Gives the label of a place of service from its id (or from a PlaceOfServiceResponseModel):
    /// officeBased is "Office", InPatient "Inpatient", OutPatient "Outpatient"; any other id is
    /// split into words ("urgentCare" gives "Urgent Care").
    /// </summary>
    public class BenefitPlaceOfServicesLabelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var id = value is PlaceOfServiceResponseModel place ? place.Id : value as string;
            if (string.IsNullOrEmpty(id))
            {
                // An empty string comes back unchanged; null, any other type, or a model without
                // an id gives null.
                return value is string ? id : null;
            }

            if (string.Equals(id, PlaceOfService.OfficeBased, StringComparison.OrdinalIgnoreCase))
            {
                return "Office";
            }

            if (string.Equals(id, PlaceOfService.InPatient, StringComparison.OrdinalIgnoreCase))
            {
                return "Inpatient";
            }

            if (string.Equals(id, PlaceOfService.OutPatient, StringComparison.OrdinalIgnoreCase))
            {
                return "Outpatient";
            }

            return SplitWords(id);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        static string SplitWords(string id)
        {
            var text = new StringBuilder(id.Length + 8);
            for (var i = 0; i < id.Length; i++)
            {
                var c = id[i];
                if (c == '_' || c == '-')
                {
                    text.Append(' ');
                    continue;
                }

                // A word break is a lower-case letter followed by an upper-case one, so runs of
                // capitals stay together: "ICUCare" stays "ICUCare", while "urgentCare" gives
                // "Urgent Care".
                if (i > 0 && char.IsUpper(c) && char.IsLower(id[i - 1]))
                {
                    text.Append(' ');
                }

                // Capitalizes the first character and every character after a space, and leaves
                // the rest in their own case; for example, "day_surgery" gives "Day Surgery".
                text.Append(text.Length == 0 || text[text.Length - 1] == ' ' ? char.ToUpperInvariant(c) : c);
            }

            return text.ToString();
        }
    }
}
