/*
 * Shows a popup with a transparent background through Rg.Plugins.Popup, which closes on a
 * background tap or the close button.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Tooltips
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MemberIDCardTooltip : Rg.Plugins.Popup.Pages.PopupPage
    {
        public MemberIDCardTooltip()
        {
            InitializeComponent();
            BackgroundColor = Color.Transparent;
        }

        /// <summary>
        /// Returning true unconditionally lets a background tap dismiss the popup.
        /// </summary>
        protected override bool OnBackgroundClicked()
            => true;

        private async void CloseButton_Clicked(object sender, System.EventArgs e)
        {
            // This guard avoids calling PopAsync on an empty popup stack, for example if a
            // background tap already closed the popup.
            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
            }
        }
    }
}
