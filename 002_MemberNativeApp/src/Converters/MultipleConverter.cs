using System;
using System.Globalization;
using Xamarin.Forms;

namespace Member.NativeApp.Converters
{
    /// <summary>
    /// Multiplies a number by the factor in ConverterParameter (1 when none), for sizes that are
    /// a multiple of another (a width that is half the page's). ConvertBack divides.
    /// </summary>
    public class MultipleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!ConverterParameters.TryGetDouble(value, out var number))
            {
                return 0d;
            }

            return number * Factor(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var factor = Factor(parameter);
            if (!ConverterParameters.TryGetDouble(value, out var number) || factor == 0)
            {
                return 0d;
            }

            return number / factor;
        }

        static double Factor(object parameter) =>
            ConverterParameters.TryGetDouble(parameter, out var factor) ? factor : 1d;
    }
}
