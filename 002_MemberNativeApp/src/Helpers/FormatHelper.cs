/*
 * Builds, and parses back, a small Span markup that puts every occurrence of a term in bold.
 * InterceptFormat escapes the text, turns each match into a placeholder and fills it through
 * BoldStyleHelper. ReplaceCaseInsensitive supplies the inserted text with the casing found in the
 * source. ToFormattedString then reads that markup into a FormattedString of plain and bold Span
 * objects.
 */
using System;
using System.IO;
using System.Security;
using System.Text.RegularExpressions;
using System.Xml;
using Member.NativeApp.Services;
using Xamarin.Forms;

namespace Member.NativeApp.Helpers
{
    public static class FormatHelper
    {
        private static BoldStyleHelper interceptor = new BoldStyleHelper();

        public static string InterceptFormat(this string sourceStr, string arg)
        {
            // Regex.Escape makes arg match literally, and each case-insensitive match becomes {0};
            // the result is then XML-escaped so it can sit inside the markup. For example, "Blood
            // test" with arg "blood" becomes "{0} test".
            string formattedTextItemModified = SecurityElement.Escape(Regex.Replace(sourceStr, Regex.Escape(arg), "{0}", RegexOptions.IgnoreCase));
            // One replacement string is computed and used for every placeholder, so all matches
            // show the same casing, taken from the last match in the source.
            string definedArg = SecurityElement.Escape(ReplaceCaseInsensitive(sourceStr, arg));

            // Each {0} ends the current Span, adds a bold Span holding the match, and opens a new
            // Span for the text that follows; a match at the very start leaves an empty first
            // Span.
            return $@"<FormattedString><Span>{string.Format(interceptor, formattedTextItemModified, definedArg)}</Span></FormattedString>";
        }

        public static string ReplaceCaseInsensitive(string text, string replace)
        {
            try
            {
                int replaceLength = replace.Length;
                char[] chars = new char[replaceLength];
                int res = -1;
                // Starting at res + 1 from -1 begins the search at index 0 and finds overlapping
                // matches too; each match overwrites chars, so the last one decides the result.
                while ((res = text.IndexOf(replace, res + 1, StringComparison.CurrentCultureIgnoreCase)) != -1)
                {
                    for (int i = 0; i < replaceLength; i++)
                    {
                        // Copies the case of each source character in the match onto the matching
                        // character of replace, so text "BLOOD" with replace "blood" gives
                        // "BLOOD".
                        if (char.IsUpper(text[i + res]))
                            chars[i] = char.ToUpper(replace[i]);
                        else
                            chars[i] = char.ToLower(replace[i]);
                    }
                }
                return new string(chars);
            }
            catch (Exception exception)
            {
                // Any exception, for example from null input, is logged, and replace is returned
                // as given.
                ErrorHandlerService.ShowExceptionStackTrace(exception);
                return replace;
            }
        }

        public static FormattedString ToFormattedString(this string xamlStr)
        {
            var formattedString = new FormattedString();

            // Null or blank input returns an empty FormattedString before any XML parsing starts.
            if (string.IsNullOrWhiteSpace(xamlStr))
            {
                return formattedString;
            }

            Span? newSpan = null;

            using (var stringReader = new StringReader(xamlStr))
            {
                using (var xmlReader = XmlReader.Create(stringReader))
                {
                    while (xmlReader.Read())
                    {
                        // Only Span start elements create spans; the FormattedString root and all
                        // other nodes are skipped.
                        if (xmlReader.IsStartElement() && xmlReader.Name == "Span")
                        {
                            newSpan = new Span();
                            while (xmlReader.MoveToNextAttribute())
                            {
                                // Any FontAttributes attribute makes the span bold whatever its
                                // value; other attributes such as FontSize are ignored.
                                if (xmlReader.Name == "FontAttributes")
                                {
                                    newSpan.FontAttributes = FontAttributes.Bold;
                                }
                            }

                            // After the attribute walk the reader sits on an attribute, and
                            // MoveToContent brings it back to the owning element so that
                            // ReadString reads the element's text; ReadString also decodes the
                            // entities added by SecurityElement.Escape.
                            if (xmlReader.IsStartElement() || xmlReader.MoveToContent() == XmlNodeType.Element)
                            {
                                newSpan.Text = xmlReader.ReadString();
                                formattedString.Spans.Add(newSpan ?? new Span());
                            }
                        }
                    }
                }
            }

            return formattedString;
        }
    }
}
