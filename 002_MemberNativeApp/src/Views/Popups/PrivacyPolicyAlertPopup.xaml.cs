/*
 * Shows a privacy policy alert as a modal page with a title from the content dictionary: one
 * handler logs an analytics event and opens the policy link, and the other closes the page.
 */
using System;
using System.Collections.Generic;
using Member.NativeApp.Constants;
using Member.NativeApp.Content;
using Member.NativeApp.Services;
using Member.NativeApp.Views.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivacyPolicyAlertPopup : ContentPage
    {
        public PrivacyPolicyAlertPopup()
        {
            InitializeComponent();

            this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
            this.Title = ContentProvider.Current.Dictionaries["benefits.privacyPolicyPopup.title"];
            // Binding the top bar to the page lets its XAML bindings resolve against this page's
            // properties.
            TopBarPanel.BindingContext = this;
        }

        public void RedirectToSubmitAuthorization(object sender, EventArgs e)
        {
            var logParameters = new Dictionary<string, string>();
            logParameters.Add("totalPolicy", "1");
            logParameters.Add("totalExitLinks", "1");
            AnalyticProvider.Current.LogEvent("policy_alert_redirect_to_authorization", logParameters);

            // The dictionary value is appended to the host as a relative path, and the launch task
            // is not awaited.
            Launcher.OpenAsync(new Uri(UrlConstants.Host + ContentProvider.Current.Dictionaries["benefits.privacyPolicyPopup.descriptionLinkURL"]));
        }

        public async void CloseButtonHandler(object sender, EventArgs e)
        {
            // Pops the topmost modal page, so this page must have been pushed modally.
            await Navigation.PopModalAsync();
        }
    }
}
