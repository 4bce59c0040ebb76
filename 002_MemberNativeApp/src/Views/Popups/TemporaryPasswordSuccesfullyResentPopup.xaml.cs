/*
 * A popup page with XAML compiled at build time; closing it awaits
 * PopupNavigation.Instance.PopAsync, which pops the topmost popup on the shared stack, whichever
 * that is.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TemporaryPasswordSuccesfullyResentPopup : PopupPage
    {
        public TemporaryPasswordSuccesfullyResentPopup()
        {
            InitializeComponent();
        }

        private async void CloseButtonHandler(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }
    }
}
