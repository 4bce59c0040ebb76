using System;
using System.Globalization;
using Member.NativeApp.Models;
using SELREBEX.Foundation.Member.DataContracts.Content;
using Xamarin.Forms;

namespace Member.NativeApp.Converters
{
    /// <summary>
    /// Turns a content menu entry (IMenuItem: Title, Page_Name, Image_Name) into a UIMenuItem,
    /// whose Image is the icon file named by Image_Name, for the menu's item template.
    /// </summary>
    public class MenuItemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is UIMenuItem || !(value is IMenuItem item))
            {
                return value;
            }

            return new UIMenuItem
            {
                Title = item.Title,
                Page_Name = item.Page_Name,
                Image_Name = item.Image_Name
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
