using Xamarin.Forms;

namespace Member.NativeApp.Views.Controls
{
    /// <summary>An Editor drawn with a border of BorderColor (the error colour while invalid).</summary>
    public class BorderedEditor : Editor
    {
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(BorderedEditor), Separator.DefaultColor);

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }
    }
}
