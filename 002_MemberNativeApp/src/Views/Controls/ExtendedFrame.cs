using Xamarin.Forms;

namespace Member.NativeApp.Views.Controls
{
    /// <summary>
    /// The white card that holds a page section: a Frame without padding, corner radius or
    /// shadow, with a thin border. Content, Padding, Margin and triggers are the Frame's.
    /// </summary>
    public class ExtendedFrame : Frame
    {
        public ExtendedFrame()
        {
            Padding = 0;
            CornerRadius = 0;
            HasShadow = false;
            BackgroundColor = Color.White;
            BorderColor = ControlResources.Get("DefaultEntryBorderColor", Separator.DefaultColor);
        }
    }
}
