/*
 * Turns a bound value into a Xamarin.Forms Color by trying, in order: the value itself when it is
 * already a Color, the value read as text, the parameter as a Color, the parameter read as text,
 * and last Color.Default. ConvertBack writes a Color back as hex text.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Member.NativeApp.Converters
{
    /// <summary>
    /// Reads a colour written as text ("#1B80B1", "Red"). Empty or unreadable text gives the
    /// colour in ConverterParameter, else Color.Default.
    /// </summary>
    public class StringToColorConverter : IValueConverter
    {
        static readonly ColorTypeConverter Colors = new ColorTypeConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Color color)
            {
                return color;
            }

            return Parse(value as string) ?? (parameter is Color fallback ? fallback : Parse(parameter as string)) ?? Color.Default;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Color color ? color.ToHex() : null;
        }

        static Color? Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }

            try
            {
                // The text is trimmed first, so " Red " parses. Unreadable text makes the type
                // converter throw, and the catch turns that into null so that Convert falls
                // through to the parameter.
                return (Color)Colors.ConvertFromInvariantString(text.Trim());
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
