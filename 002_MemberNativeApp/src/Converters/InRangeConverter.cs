using System;
using System.Globalization;
using Xamarin.Forms;

namespace Member.NativeApp.Converters
{
    /// <summary>
    /// True when a number (or a text's length, for text) lies in the range given as
    /// ConverterParameter "min,max", both ends included; either end may be left out ("1," or
    /// ",10"). A value that is not a number gives false.
    /// </summary>
    public class InRangeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double number;
            if (value is string text && !ConverterParameters.TryGetDouble(text, out _))
            {
                number = text.Length;
            }
            else if (!ConverterParameters.TryGetDouble(value, out number))
            {
                return false;
            }

            var bounds = (parameter?.ToString() ?? string.Empty).Split(new[] { ',', ';' }, 2);
            var hasMin = ConverterParameters.TryGetDouble(bounds[0], out var min);
            var hasMax = ConverterParameters.TryGetDouble(bounds.Length > 1 ? bounds[1] : null, out var max);

            return (!hasMin || number >= min) && (!hasMax || number <= max);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
