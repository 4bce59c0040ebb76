/*
 * Maps enum values to display text and back by reflecting over the enum's fields. Convert finds
 * the field named by the value and uses its [Description], then its [EnumMember] Value, and
 * otherwise the name. ConvertBack first looks through the public static fields for a matching
 * label, then parses the text as a name.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using Xamarin.Forms;

namespace Member.NativeApp.Converters
{
    /// <summary>
    /// Shows an enum value by its [Description] or [EnumMember(Value)], else by its name.
    /// ConvertBack parses a name (or description) back into the target enum.
    /// </summary>
    public class EnumToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            if (!(value is Enum))
            {
                return value.ToString();
            }

            var name = value.ToString();
            // GetField returns null when the value has no single named field, such as a combined
            // flags value ("A, B") or an undefined number, and then ToString's text is shown.
            var field = value.GetType().GetField(name);
            var description = field?.GetCustomAttribute<DescriptionAttribute>()?.Description
                ?? field?.GetCustomAttribute<EnumMemberAttribute>()?.Value;
            return string.IsNullOrEmpty(description) ? name : description;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var enumType = Nullable.GetUnderlyingType(targetType) ?? targetType;
            var text = value?.ToString();
            if (!enumType.IsEnum || string.IsNullOrEmpty(text))
            {
                return null;
            }

            foreach (var field in enumType.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var description = field.GetCustomAttribute<DescriptionAttribute>()?.Description
                    ?? field.GetCustomAttribute<EnumMemberAttribute>()?.Value;
                // Labels are compared ignoring case; a field with neither attribute has a null
                // label and never matches here.
                if (string.Equals(description, text, StringComparison.OrdinalIgnoreCase))
                {
                    return field.GetValue(null);
                }
            }

            // Falls back to parsing the name while ignoring case; numeric text such as "5" also
            // parses, and text that names no member makes Enum.Parse throw ArgumentException.
            return Enum.Parse(enumType, text, true);
        }
    }
}
