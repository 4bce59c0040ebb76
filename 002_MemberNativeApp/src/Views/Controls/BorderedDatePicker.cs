/*
 * Adds a bindable BorderColor to the date picker, defaulting to Separator.DefaultColor, which
 * styles, triggers and bindings can set like any other picker property.
 */
using Xamarin.Forms;

namespace Member.NativeApp.Views.Controls
{
    /// <summary>A DatePicker drawn with a border of BorderColor.</summary>
    public class BorderedDatePicker : DatePicker
    {
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(BorderedDatePicker), Separator.DefaultColor);

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }
    }
}
