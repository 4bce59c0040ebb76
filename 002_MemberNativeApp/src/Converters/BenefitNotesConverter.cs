/*
 * Turns a list of note strings into display text, with the converter parameter choosing which
 * part: no parameter joins all notes with ";" after the localized "more" label, "True" gives that
 * label plus the first note, and "False" gives the remaining notes one per line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Member.NativeApp.Content;
using Xamarin.Forms;

namespace Member.NativeApp.Converters
{
    public class BenefitNotesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var notes = value as IEnumerable<string>;
            // Input that is null, not a string sequence, or empty returns null.
            if (notes == null || !notes.Any())
            {
                return null;
            }

            var dictionaryProvider = ContentProvider.Current.Dictionaries;

            if (parameter == null)
            {
                return dictionaryProvider["benefits.expandableBenefitsListView.moreLabel"] + string.Join( ";", notes );
            }

            // bool.Parse accepts only "true" or "false" (case-insensitive) and throws on any other
            // text; a parameter that is not a string becomes null and also throws.
            bool returnMainNote = bool.Parse(parameter as string);
            if (returnMainNote)
            {
                return dictionaryProvider["benefits.expandableBenefitsListView.moreLabel"] + notes.FirstOrDefault();
            }
            else
            {
                // With a single note nothing remains; for notes a, b, c the result is "b", a
                // newline, then "c".
                if (notes.Count() <= 1)
                {
                    return string.Empty;
                }

                return string.Join("\n", notes.Skip(1));
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
