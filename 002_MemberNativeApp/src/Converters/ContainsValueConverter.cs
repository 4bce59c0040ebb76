using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace Member.NativeApp.Converters
{
    /// <summary>
    /// True when the value contains ConverterParameter: for text, the parameter's text in any
    /// case ("Covered with Limitations" contains "limitations"); for a list, an item equal to it
    /// (items compared as text, in any case). A missing value or parameter gives false.
    /// </summary>
    public class ContainsValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var wanted = parameter?.ToString();
            if (value == null || string.IsNullOrEmpty(wanted))
            {
                return false;
            }

            if (value is string text)
            {
                return text.IndexOf(wanted, StringComparison.OrdinalIgnoreCase) >= 0;
            }

            if (value is IEnumerable items)
            {
                foreach (var item in items)
                {
                    if (Equals(item, parameter) || string.Equals(item?.ToString(), wanted, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }

                return false;
            }

            return string.Equals(value.ToString(), wanted, StringComparison.OrdinalIgnoreCase);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
