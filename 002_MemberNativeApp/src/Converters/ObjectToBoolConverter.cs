using System;
using System.Globalization;
using Xamarin.Forms;

namespace Member.NativeApp.Converters
{
    /// <summary>
    /// Reads any value as a bool: a bool as it is, a text "true"/"false" as written (other text:
    /// true when not blank), a number as non-zero, null as false and any other object as true.
    /// ConverterParameter True inverts it.
    /// </summary>
    public class ObjectToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool result;
            switch (value)
            {
                case null:
                    result = false;
                    break;
                case bool b:
                    result = b;
                    break;
                case string s:
                    result = bool.TryParse(s.Trim(), out var parsed) ? parsed : !string.IsNullOrWhiteSpace(s);
                    break;
                default:
                    result = !ConverterParameters.TryGetDouble(value, out var number) || number != 0;
                    break;
            }

            return ConverterParameters.IsTrue(parameter) ? !result : result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var flag = value is bool b && b;
            return ConverterParameters.IsTrue(parameter) ? !flag : flag;
        }
    }
}
