using Xamarin.Forms;

namespace Member.NativeApp.Views.Controls
{
    /// <summary>
    /// A one-unit horizontal rule. Margin, BackgroundColor and IsVisible are left to the caller
    /// and to styles (pages set them with keyed and implicit styles); Color paints the line.
    /// </summary>
    public class Separator : BoxView
    {
        public static readonly Color DefaultColor = Color.FromHex("#C6CCD2");

        public Separator()
        {
            HeightRequest = 1;
            Color = ControlResources.Get("SeparatorColor", DefaultColor);
        }
    }
}
