/*
 * Builds the contact page from XAML, keeps iOS content within the safe area, and logs one view
 * event.
 */
using Member.NativeApp.Services;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactUsPage : MemberBasePage
    {
        public ContactUsPage()
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);

            // Top bar bindings resolve against this page's own members.
            TopBarPanel.BindingContext = this;

            AnalyticProvider.Current.LogEvent("view_contact");
        }
    }
}
