using System;
using System.Globalization;
using Xamarin.Forms;

namespace Member.NativeApp.Converters
{
    /// <summary>
    /// Shows a progress ratio (0 to 1, clamped) as a whole percentage, "45%". With a
    /// ConverterParameter the value is an amount and the parameter its total (amount met of a
    /// deductible).
    /// </summary>
    public class ProgressBarPercentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var ratio = ProgressRatio.Of(value, parameter);
            return Math.Round(ratio * 100, MidpointRounding.AwayFromZero).ToString("0", CultureInfo.InvariantCulture) + "%";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    internal static class ProgressRatio
    {
        /// <summary>value as a ratio of total (or as a ratio itself when there is no total), between 0 and 1.</summary>
        public static double Of(object value, object total)
        {
            if (!ConverterParameters.TryGetDouble(value, out var amount))
            {
                return 0;
            }

            if (ConverterParameters.TryGetDouble(total, out var whole))
            {
                amount = whole <= 0 ? 0 : amount / whole;
            }

            return double.IsNaN(amount) ? 0 : Math.Max(0, Math.Min(1, amount));
        }
    }
}
