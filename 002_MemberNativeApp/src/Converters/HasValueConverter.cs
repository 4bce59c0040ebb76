using System;
using System.Globalization;
using Xamarin.Forms;

namespace Member.NativeApp.Converters
{
    /// <summary>
    /// True when a value is present: not null, and for text not empty or blank. ConverterParameter
    /// True inverts it.
    /// </summary>
    public class HasValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var hasValue = value is string text ? !string.IsNullOrWhiteSpace(text) : value != null;
            return ConverterParameters.IsTrue(parameter) ? !hasValue : hasValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
