/*
 * Shows a modal page listing the given contacts, with a configurable title and close-button text;
 * the close handler pops the modal stack, so this page should be pushed modally.
 */
using System;
using System.Collections.Generic;
using Member.NativeApp.ViewModels.TreatmentCost;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Tooltips
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhoneNumbersListTooltip : ContentPage
    {
        public PhoneNumbersListTooltip(List<ContactViewModel> contactsList, string title = "Contacts",
                                       string closeButtonText = "CLOSE")
        {
            InitializeComponent();

            // Keeps the content inside the iOS safe area so the list and button are not drawn
            // under the screen insets.
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);

            this.BindingContext = this;

            // An explicit null title becomes empty text; the "Contacts" default applies only when
            // the argument is omitted.
            this.Title = title ?? string.Empty;

            PhoneNumbersList.ItemsSource = contactsList;

            CloseContactsButton.Text = closeButtonText;
        }

        #region Methods

        public async void CloseButtonHandler(object sender, EventArgs e)
        {
            // Pops whichever modal page is on top.
            await Navigation.PopModalAsync();
        }

        #endregion
    }
}
