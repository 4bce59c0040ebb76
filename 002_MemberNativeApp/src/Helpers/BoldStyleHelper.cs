/*
 * Custom formatter that wraps each formatted argument in a bold Span with font size 16, closing
 * the enclosing Span before it and opening a new one after it, so the output still nests inside an
 * outer Span.
 */
using System;

namespace Member.NativeApp.Helpers
{
    public class BoldStyleHelper : IFormatProvider, ICustomFormatter
    {
        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            string result;
            if (arg is IFormattable)
            {
                result = ((IFormattable)arg).ToString(format, System.Globalization.CultureInfo.CurrentCulture);
            }
            else
            {
                result = arg.ToString();
            }

            return $@"</Span><Span FontSize=""16"" FontAttributes=""Bold"">{result}</Span><Span>";
        }

        /// <summary>
        /// Returning itself for ICustomFormatter makes string.Format send every placeholder through
        /// Format.
        /// </summary>
        public object GetFormat(Type formatType) => formatType == typeof(ICustomFormatter) ? this : null;
    }
}
