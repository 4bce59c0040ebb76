/*
 * A popup page with no logic of its own; its visible content comes from its XAML markup.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormSubmissionLoading : PopupPage
    {
        public FormSubmissionLoading()
        {
            // Builds the XAML-declared layout; without this call the popup shows nothing.
            InitializeComponent();
        }
    }
}
