/*
 * Maps liability ids to display labels for one-way binding; any id it does not know is returned
 * unchanged.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Member.NativeApp.Converters
{
    public class BenefitLiablitiesLabelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws InvalidCastException for a non-string value; a null value falls to
            // the default branch and returns null.
            switch ((string)value)
            {
                case "singleDed":
                    return "Single Deductible";
                case "familyDed":
                    return "Family Deductible";
                case "memberCostShare":
                    return "Cost Share";
                // Both cost-share ids give the same label, the same pair the cost-share converter
                // matches on.
                case "colns":
                    return "Cost Share";
                default:
                    return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
