/*
 * Shows a tooltip popup with a transparent background that closes on a background tap or through
 * its close button.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

namespace Member.NativeApp.Views.Tooltips
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SuffixCardTooltip : PopupPage
    {
        public SuffixCardTooltip()
        {
            InitializeComponent();

            // Transparent so the page underneath stays visible around the tooltip.
            this.BackgroundColor = Color.Transparent;
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning true lets the popup library close this page on a background tap.
            return true;
        }

        async void CloseButton_Clicked(object sender, System.EventArgs e)
        {
            // Skips the pop when the shared popup stack is empty, so there is nothing to close.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                await PopupNavigation.Instance.PopAsync(true);
            }
        }
    }
}
