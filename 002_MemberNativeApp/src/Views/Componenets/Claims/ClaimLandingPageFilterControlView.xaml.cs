/*
 * Filter button of the claims landing page. The page hands it a claims search view model through
 * the bindable ViewModel property, and a tap opens the filters popup as a modal built on that same
 * view model.
 */
using System;
using Member.NativeApp.Helpers;
using Member.NativeApp.ViewModels.Claims;
using Member.NativeApp.Views.Popups;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.Claims
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimLandingPageFilterControlView : ContentView
    {
        /// <summary>
        /// Bindable so the page can set it from XAML; nothing reacts to a change, and the value is
        /// read only on a tap.
        /// </summary>
        public static readonly BindableProperty ViewModelProperty =
            BindableProperty.Create(nameof(ViewModel), typeof(ClaimsSearchViewModel), typeof(ClaimLandingPageFilterControlView));

        public ClaimLandingPageFilterControlView()
        {
            InitializeComponent();
        }

        public ClaimsSearchViewModel ViewModel
        {
            get => (ClaimsSearchViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        /// <summary>
        /// Opens the filters on the claims of the page; ignored while they are loading.
        /// </summary>
        async void Filter_Tapped(object sender, EventArgs e)
        {
            // With no view model bound there is nothing to hand the popup, so the tap is dropped.
            if (ViewModel == null || ViewModel.IsBusy)
                return;

            await NavigationHelper.OpenModal(new ClaimFiltersPopup(ViewModel));
        }
    }
}
