/*
 * Reports whether a bound list has items, for use in visibility bindings. A collection is checked
 * through Count and any other sequence by moving to its first item. ConverterParameters.IsTrue
 * decides whether the result is inverted.
 */
using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace Member.NativeApp.Converters
{
    /// <summary>
    /// True when a list has at least one item (null and empty give false). ConverterParameter True
    /// inverts it.
    /// </summary>
    public class HasItemsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool hasItems;
            switch (value)
            {
                case ICollection collection:
                    hasItems = collection.Count > 0;
                    break;
                // A string is an IEnumerable of chars, so this case has to come before the
                // IEnumerable case for text to count as having no items.
                case string _:
                    hasItems = false;
                    break;
                case IEnumerable enumerable:
                    // Only the first item is requested, so a lazy sequence is not read in full.
                    hasItems = enumerable.GetEnumerator().MoveNext();
                    break;
                default:
                    hasItems = false;
                    break;
            }

            return ConverterParameters.IsTrue(parameter) ? !hasItems : hasItems;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
