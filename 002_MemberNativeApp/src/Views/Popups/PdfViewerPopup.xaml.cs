/*
 * Shows the given file in a web view that fills the page, kept inside the iOS safe area.
 */
using Member.NativeApp.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Popups
{
    // PdfViewerPopup.xaml
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PdfViewerPopup : ContentPage
    {
        public PdfViewerPopup(string fileName)
        {
            InitializeComponent();
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
            // The file name is passed unchanged as the web view's Uri. Assigning after
            // InitializeComponent replaces any content the XAML set.
            Content = new CustomWebView { Uri = fileName, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
        }
    }
}
