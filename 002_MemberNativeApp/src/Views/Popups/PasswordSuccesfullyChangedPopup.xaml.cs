/*
 * A compiled-XAML popup page whose close handler awaits PopAsync on the shared PopupNavigation
 * instance, removing whatever popup is currently on top.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PasswordSuccesfullyChangedPopup : PopupPage
    {
        public PasswordSuccesfullyChangedPopup()
        {
            InitializeComponent();
        }

        private async void CloseButtonHandler(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }
    }
}
