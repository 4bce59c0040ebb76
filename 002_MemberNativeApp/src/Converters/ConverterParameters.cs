using System;
using System.Globalization;

namespace Member.NativeApp.Converters
{
    /// <summary>Reads converter parameters written in XAML (strings) or passed from code.</summary>
    internal static class ConverterParameters
    {
        /// <summary>True for a true bool, or a string "true" in any case.</summary>
        public static bool IsTrue(object parameter) =>
            parameter is bool b ? b : parameter is string s && bool.TryParse(s.Trim(), out var parsed) && parsed;

        /// <summary>The value as a double, when it is a number or a string holding one.</summary>
        public static bool TryGetDouble(object value, out double result)
        {
            switch (value)
            {
                case null:
                    result = 0;
                    return false;
                case string s:
                    return double.TryParse(s.Trim().Replace("$", string.Empty).Replace("%", string.Empty).Replace(",", string.Empty),
                        NumberStyles.Float, CultureInfo.InvariantCulture, out result);
                case IConvertible convertible when !(value is bool) && !(value is char) && !(value is DateTime):
                    try
                    {
                        result = convertible.ToDouble(CultureInfo.InvariantCulture);
                        return true;
                    }
                    catch (Exception)
                    {
                        result = 0;
                        return false;
                    }
                default:
                    result = 0;
                    return false;
            }
        }
    }
}
