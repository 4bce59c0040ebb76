using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace Member.NativeApp.Converters
{
    /// <summary>
    /// Gives the first message of a validation error list (ValidatedInput.Errors), or an empty
    /// string when there is none.
    /// </summary>
    public class FirstValidationErrorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string text)
            {
                return text;
            }

            if (value is IEnumerable errors)
            {
                foreach (var error in errors)
                {
                    if (error != null)
                    {
                        return error.ToString();
                    }
                }
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
