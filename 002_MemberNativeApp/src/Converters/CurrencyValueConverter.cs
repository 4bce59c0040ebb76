/*
 * Formats amounts for display and parses them back, using en-US whatever culture the binding
 * passes. Convert formats decimals directly and returns text that is neither a number nor
 * $-prefixed unchanged. Other values go through ConverterParameters.TryGetDouble. ConvertBack
 * parses currency text and returns the type the binding target asks for.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Member.NativeApp.Converters
{
    /// <summary>
    /// Shows an amount as US dollars ("$1,234.50"). ConverterParameter may give another .NET
    /// format ("C0", "N2"). Text that is not a number ("Not Covered") is shown as it is, null as an
    /// empty text. ConvertBack reads "$1,234.50" back as a decimal.
    /// </summary>
    public class CurrencyValueConverter : IValueConverter
    {
        static readonly CultureInfo UnitedStates = new CultureInfo("en-US");

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            var format = parameter as string;
            if (string.IsNullOrWhiteSpace(format))
            {
                format = "C2";
            }

            if (value is decimal amount)
            {
                return amount.ToString(format, UnitedStates);
            }

            // Text starting with "$" continues to TryGetDouble, which removes $, % and commas, so
            // "$1,234.5" becomes "$1,234.50"; "$abc" fails there and is shown as it is.
            if (value is string text && !text.Trim().StartsWith("$") && !decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out _))
            {
                return text;
            }

            // Doubles and ints end up here; a value TryGetDouble rejects, such as a bool, is shown
            // through ToString ("True").
            return ConverterParameters.TryGetDouble(value, out var number)
                ? ((decimal)number).ToString(format, UnitedStates)
                : value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value?.ToString();
            if (string.IsNullOrWhiteSpace(text))
            {
                // Blank input gives an empty string to a string target and 0m to any other target.
                return targetType == typeof(string) ? (object)string.Empty : 0m;
            }

            if (decimal.TryParse(text, NumberStyles.Currency, UnitedStates, out var amount))
            {
                if (targetType == typeof(double) || targetType == typeof(double?))
                {
                    return (double)amount;
                }

                return targetType == typeof(string) ? (object)amount.ToString(CultureInfo.InvariantCulture) : amount;
            }

            // Text that does not parse is kept for a string target; any other target gets 0m.
            return targetType == typeof(string) ? (object)text : 0m;
        }
    }
}
