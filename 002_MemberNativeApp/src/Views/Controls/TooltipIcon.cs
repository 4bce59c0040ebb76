using Xamarin.Forms;

namespace Member.NativeApp.Views.Controls
{
    /// <summary>
    /// The small "i" icon next to a label that opens a tooltip. The caller adds the tap gesture
    /// (GestureRecognizers) and, through styles, the margin and alignment.
    /// </summary>
    public class TooltipIcon : Image
    {
        public const string IconSource = "tooltipIcon";

        public TooltipIcon()
        {
            Source = IconSource;
            WidthRequest = 20;
            HeightRequest = 20;
            Aspect = Aspect.AspectFit;
        }
    }
}
