using System;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

namespace Member.NativeApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecconectionConnectionBar : PopupPage
    {
        public RecconectionConnectionBar()
        {
            InitializeComponent();

            // Transparent so the page beneath stays visible around the red bar.
            BackgroundColor = Color.Transparent;
        }
        protected override bool OnBackButtonPressed()
        {
            // Prevent closing the page with back press
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            // Only allow closing the page by clicking outside of the popup when connected
            return Plugin.Connectivity.CrossConnectivity.Current.IsConnected;
        }

        /// <summary>
        /// Named by the ImageButton's Clicked attribute in the XAML, so renaming it breaks that
        /// wiring. While offline, a tap does nothing and the bar stays.
        /// </summary>
        void RetryConnectionButton(object sender, EventArgs e)
        {
            if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
            {
                PopupNavigation.Instance.PopAsync(true); 
            }
        }
    }
}
