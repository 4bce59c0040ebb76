using System;
using System.Globalization;
using Xamarin.Forms;

namespace Member.NativeApp.Converters
{
    /// <summary>
    /// Gives the width of a progress bar's fill: the progress ratio (0 to 1, clamped) times the
    /// bar's full width, which is ConverterParameter or 290 (the ProgressBar control's width).
    /// </summary>
    public class ProgressBarWidthConverter : IValueConverter
    {
        public const double DefaultBarWidth = 290;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var width = ConverterParameters.TryGetDouble(parameter, out var full) && full > 0 ? full : DefaultBarWidth;
            return ProgressRatio.Of(value, null) * width;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
