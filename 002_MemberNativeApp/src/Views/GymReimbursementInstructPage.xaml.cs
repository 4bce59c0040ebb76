using Member.NativeApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Member.NativeApp.ViewModels.Fitness;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace Member.NativeApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GymReimbursementInstructPage : MemberBasePage
    {
        public GymReimbursementInstructPage()
        {
            InitializeComponent();
            // Navigation bar is hidden, so safe-area padding keeps iOS content clear of the notch
            // and status bar.
            On<iOS>().SetUseSafeArea(true);
            // Back/Next commands and the converter-bound text labels resolve against this view
            // model.
            BindingContext = new InstructViewModel();
        }
    }
}
