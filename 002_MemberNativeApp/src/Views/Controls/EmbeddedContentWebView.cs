using Xamarin.Forms;

namespace Member.NativeApp.Views.Controls
{
    /// <summary>
    /// A WebView for a short piece of HTML set as an HtmlWebViewSource inside a layout (the iOS
    /// notification message). It asks for a small height, since it sits in a row of a grid.
    /// </summary>
    public class EmbeddedContentWebView : WebView
    {
        public EmbeddedContentWebView()
        {
            HeightRequest = 60;
            BackgroundColor = Color.Transparent;
            VerticalOptions = LayoutOptions.FillAndExpand;
            HorizontalOptions = LayoutOptions.FillAndExpand;
        }
    }
}
