using System;
using System.Globalization;
using Member.NativeApp.Content;
using Xamarin.Forms;

namespace Member.NativeApp.Converters
{
    /// <summary>
    /// Gives the content dictionary's text for the key in ConverterParameter
    /// (ContentProvider.Current.Dictionaries[key]); the bound value is ignored then. Without a
    /// parameter the bound value is the key. A missing entry, or no dictionary loaded yet, shows
    /// the key itself.
    /// </summary>
    public class DictionaryConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var key = parameter?.ToString() ?? value as string;
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }

            var dictionaries = value as DictionaryProvider ?? ContentProvider.Current.Dictionaries;
            return dictionaries == null ? key : dictionaries[key];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
