/*
 * Builds the find-care page from compiled XAML, keeps its content inside the iOS safe area, and
 * assigns the page's slide menu.
 */
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FindCarePage: Controls.BaseMenuContainerPage
    {
        public FindCarePage()
        {
            InitializeComponent();

            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);

            SlideMenu = GetSlideMenuView();
        }
    }
}
