using System;
using System.Globalization;
using Xamarin.Forms;

namespace Member.NativeApp.Converters
{
    /// <summary>
    /// Shows how much of an input's length is used, "12/300": the value is the input's text and
    /// ConverterParameter the input itself (an Entry or Editor, for its MaxLength) or the maximum
    /// as a number.
    /// </summary>
    public class MaxLengthCounterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var length = value?.ToString()?.Length ?? 0;
            var max = MaxLengthOf(parameter);
            return max > 0 && max < int.MaxValue ? $"{length}/{max}" : length.ToString(CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>The maximum length given by a converter parameter; 0 when it gives none.</summary>
        internal static int MaxLengthOf(object parameter)
        {
            switch (parameter)
            {
                case InputView input:
                    return input.MaxLength;
                case int max:
                    return max;
                default:
                    return ConverterParameters.TryGetDouble(parameter, out var number) ? (int)number : 0;
            }
        }
    }
}
