using System;
using System.Globalization;
using Xamarin.Forms;

namespace Member.NativeApp.Converters
{
    /// <summary>
    /// Changes a text's case: upper case, or lower case when ConverterParameter is True (the
    /// pages compare claim types and statuses such as "medical" or "paid" that way). Null stays
    /// null.
    /// </summary>
    public class StringToUpperConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            var text = value.ToString();
            return ConverterParameters.IsTrue(parameter)
                ? text.ToLower(CultureInfo.InvariantCulture)
                : text.ToUpper(CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
