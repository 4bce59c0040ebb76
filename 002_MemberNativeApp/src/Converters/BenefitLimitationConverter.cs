/*
 * Puts the localized limit label in front of a limit string for one-way display.
 */
using System;
using System.Globalization;
using Member.NativeApp.Content;
using Xamarin.Forms;

namespace Member.NativeApp.Converters
{
    public class BenefitLimitationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string? limit = value as string;
            // Input that is null or not a string returns null, so no label appears; the label and
            // the limit are joined directly, with no separator added.
            return limit == null ? null : ContentProvider.Current.Dictionaries["benefits.expandableBenefitsListView.limitLabel"] + limit;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
