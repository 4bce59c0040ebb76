/*
 * Builds a FormattedString for label text. An existing FormattedString passes through unchanged.
 * Text that starts with <FormattedString or <Span is parsed by the ToFormattedString extension.
 * Plain text that contains the parameter is split by Highlight into plain and bold spans. Markup
 * that fails to parse, and text without the term, fall back to one plain span; null or empty input
 * gives a FormattedString with no spans.
 */
using System;
using System.Globalization;
using Member.NativeApp.Helpers;
using Xamarin.Forms;

namespace Member.NativeApp.Converters
{
    /// <summary>
    /// Makes a FormattedString for a label: text in the Span markup made by
    /// FormatHelper.InterceptFormat is parsed (its marked parts bold); plain text gets every
    /// match of ConverterParameter (a search term, any case) in bold; other text stays plain.
    /// </summary>
    public class BoldTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is FormattedString formatted)
            {
                return formatted;
            }

            var text = value?.ToString();
            if (string.IsNullOrEmpty(text))
            {
                return new FormattedString();
            }

            try
            {
                var trimmed = text.TrimStart();
                if (trimmed.StartsWith("<FormattedString", StringComparison.Ordinal) || trimmed.StartsWith("<Span", StringComparison.Ordinal))
                {
                    // A bare run of <Span> elements is wrapped in a <FormattedString> element so
                    // that the spans share one root; any leading whitespace has already been
                    // removed by TrimStart.
                    return (trimmed.StartsWith("<Span", StringComparison.Ordinal) ? "<FormattedString>" + trimmed + "</FormattedString>" : trimmed).ToFormattedString();
                }

                var term = parameter?.ToString();
                // A blank parameter never highlights, and text without the term skips Highlight
                // and takes the single-span fallback below.
                if (!string.IsNullOrWhiteSpace(term) && text.IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return Highlight(text, term);
                }
            }
            catch (Exception)
            {
                // Markup that does not parse is shown as plain text.
            }

            var plain = new FormattedString();
            plain.Spans.Add(new Span { Text = text });
            return plain;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Gives the FormattedString's ToString() text, and null for any other value.
            return (value as FormattedString)?.ToString();
        }

        static FormattedString Highlight(string text, string term)
        {
            var result = new FormattedString();
            var start = 0;
            int match;
            // For example, text "Dental Care" with term "care" gives "Dental " as a plain span and
            // "Care" as a bold span. The bold text keeps the original case because it is cut from
            // the text, not taken from the term.
            while ((match = text.IndexOf(term, start, StringComparison.OrdinalIgnoreCase)) >= 0)
            {
                if (match > start)
                {
                    result.Spans.Add(new Span { Text = text.Substring(start, match - start) });
                }

                result.Spans.Add(new Span { Text = text.Substring(match, term.Length), FontAttributes = FontAttributes.Bold });
                // Moving past the whole match keeps matches from overlapping: "aaa" with term "aa"
                // bolds the first two letters and leaves the last "a" plain.
                start = match + term.Length;
            }

            if (start < text.Length)
            {
                result.Spans.Add(new Span { Text = text.Substring(start) });
            }

            return result;
        }
    }
}
