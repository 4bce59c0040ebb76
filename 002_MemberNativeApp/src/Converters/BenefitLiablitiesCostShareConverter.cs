/*
 * Reads a list of liabilities and returns the value of the first one whose Id is "memberCostShare"
 * or "colns"; it converts one way only.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SELREBEX.Foundation.Member.DataContracts.Benefits;
using Xamarin.Forms;

namespace Member.NativeApp.Converters
{
    public class BenefitLiablitiesCostShareConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var limitations = value as IEnumerable<Liability>;
            // Input that is null or not a liability sequence gives null, as does a list with no
            // match; if both ids are present, the one that comes first in the list wins.
            return limitations?.FirstOrDefault(l => l.Id == "memberCostShare" || l.Id == "colns")?.Value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
