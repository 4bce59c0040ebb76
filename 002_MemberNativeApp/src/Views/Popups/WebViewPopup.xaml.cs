/*
 * Page that shows a given URL under a given title, swapping its content for a progress bar while
 * each navigation loads; on iOS it keeps to the safe area and sizes the web view to the screen
 * width.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Essentials;
using Member.NativeApp.Views.Controls;

namespace Member.NativeApp.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewPopup : ContentPage
    {
        public WebViewPopup(string source, string title)
        {
            InitializeComponent();

            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);

            this.WebView.Source = source;

            // Pixel width over density gives device-independent units, e.g. 1170 px at density 3
            // gives 390; other platforms keep the existing request.
            WebView.WidthRequest = Device.RuntimePlatform =="iOS"? DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density: WebView.WidthRequest;
            this.Title = title;
        }

        void WebviewNavigating(object sender, WebNavigatingEventArgs e)
        {
            // Stays hidden until WebviewNavigated flips both flags back.
            this.Content.IsVisible = false;
            this.ProgressBar.IsVisible = true;
        }

        void WebviewNavigated(object sender, WebNavigatedEventArgs e)
        {
            this.Content.IsVisible = true;
            this.ProgressBar.IsVisible = false;
        }
    }
}
