using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Popups
{
    /// <summary>
    /// Confirmation popup: "Your password has been successfully changed." and a CLOSE button that pops it (as do the back button and a
    /// tap on the background).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PasswordSuccesfullyChangedPopup : PopupPage
    {
        public const string MessageText = "Your password has been successfully changed.";

        public PasswordSuccesfullyChangedPopup()
        {
            InitializeComponent();
        }

        private async void CloseButtonHandler(object sender, EventArgs e)
        {
            await Close();
        }

        protected override bool OnBackButtonPressed()
        {
            Close();
            return true;
        }

        private System.Threading.Tasks.Task Close()
        {
            // Pops this popup only if it is the one on top, so a double tap cannot pop another.
            var stack = PopupNavigation.Instance.PopupStack;
            if (stack.Count > 0 && stack[stack.Count - 1] == this)
            {
                return PopupNavigation.Instance.PopAsync();
            }

            return System.Threading.Tasks.Task.CompletedTask;
        }
    }
}
