/*
 * Shows a treatment cost breakdown as a modal page: the constructor builds the XAML view, sets the
 * close button's label and binds the given view model, and the close handler dismisses the page.
 */
using Member.NativeApp.ViewModels.TreatmentCost;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Tooltips {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TreatmentCostBreakdownDetailsTooltip : ContentPage {
        public TreatmentCostBreakdownDetailsTooltip(TreatmentCostBreakdownDetailsViewModel model, string closeButtonText = "CLOSE")
        {
            InitializeComponent();
            // On iOS, keeps content inside the safe area, clear of the notch and status bar.
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
            CloseButton.Text = closeButtonText;
            BindingContext = model;
        }

        public async void CloseButtonHandler(object sender, EventArgs e)
        {
            // Pops the top modal page, so this page must have been shown with PushModalAsync.
            await Navigation.PopModalAsync();
        }
    }
}
