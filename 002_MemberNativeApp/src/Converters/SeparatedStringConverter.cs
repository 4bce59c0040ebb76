using System;
using System.Globalization;
using Xamarin.Forms;

namespace Member.NativeApp.Converters
{
    /// <summary>
    /// Splits a text around its bracketed part, which marks where a link goes: "Start" gives the
    /// text before "[", "End" the text after the first "]" that follows it. For example
    /// "Pay a copay [link] per visit." gives "Pay a copay " and " per visit.". A text without
    /// brackets is all "Start" and has an empty "End".
    /// </summary>
    public class SeparatedStringConverter : IValueConverter
    {
        public const string StartPart = "Start";
        public const string EndPart = "End";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            StaticConvert(value?.ToString(), parameter?.ToString());

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <param name="text">The whole text.</param>
        /// <param name="part">"Start" or "End" (any case); anything else gives the text unchanged.</param>
        public static string StaticConvert(string text, string part)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            var open = text.IndexOf('[');
            var close = open < 0 ? -1 : text.IndexOf(']', open);

            if (string.Equals(part, StartPart, StringComparison.OrdinalIgnoreCase))
            {
                return open < 0 ? text : text.Substring(0, open);
            }

            if (string.Equals(part, EndPart, StringComparison.OrdinalIgnoreCase))
            {
                if (open < 0)
                {
                    return string.Empty;
                }

                return close < 0 ? string.Empty : text.Substring(close + 1);
            }

            return text;
        }
    }
}
