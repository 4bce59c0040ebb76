using System;
using System.Globalization;
using Xamarin.Forms;

namespace Member.NativeApp.Converters
{
    /// <summary>
    /// True once an input's text has reached its maximum length: the value is the text and
    /// ConverterParameter the input (an Entry or Editor, for its MaxLength) or the maximum as a
    /// number.
    /// </summary>
    public class MaxLengthReachedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var max = MaxLengthCounterConverter.MaxLengthOf(parameter);
            var length = value?.ToString()?.Length ?? 0;
            return max > 0 && max < int.MaxValue && length >= max;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
