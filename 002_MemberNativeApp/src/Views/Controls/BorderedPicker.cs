/*
 * Gives the picker a bindable BorderColor, defaulting to Separator.DefaultColor, that styles,
 * triggers and bindings can change like its other properties.
 */
using Xamarin.Forms;

namespace Member.NativeApp.Views.Controls
{
    /// <summary>A Picker drawn with a border of BorderColor.</summary>
    public class BorderedPicker : Picker
    {
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(BorderedPicker), Separator.DefaultColor);

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }
    }
}
