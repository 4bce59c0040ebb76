/*
 * Shows a maintenance screen that closes any open popups when it is built, keeps its layout inside
 * the iOS safe area and takes its bindings from a MaintenancePageViewModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Member.NativeApp.ViewModels.MFA;
using Rg.Plugins.Popup.Services;

namespace Member.NativeApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MaintenanceAppStartPage : ContentPage
    {
        public MaintenanceAppStartPage ()
		{
			InitializeComponent ();

            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                PopupNavigation.Instance.PopAllAsync(true);
            }

            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
            BindingContext = new MaintenancePageViewModel();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the hardware back press as handled, so the user cannot navigate
            // away from this page.
            return true;
        }
    }
}
