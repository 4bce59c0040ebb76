/*
 * Shows one provider search result and lets a tapped phone label open the device dialer with that
 * label's text.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.FindProvider
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FindProviderSearchResultView : ContentView
    {
        public FindProviderSearchResultView()
        {
            InitializeComponent();
        }

        private void PhoneTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var phone = (Label)sender;

            // Blank labels are skipped, so no dialer opens without a number.
            if (!string.IsNullOrEmpty(phone.Text))
            {
                PhoneDialer.Open(phone.Text);
            }
        }
    }
}
