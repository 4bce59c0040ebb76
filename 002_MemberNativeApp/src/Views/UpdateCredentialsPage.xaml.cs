/*
 * Shows a credentials page that sends the back button to a new login page and, on the verify
 * button, logs an analytics event before opening the site's login address outside the app.
 */
using System;
using System.Collections.Generic;
using Member.NativeApp.Constants;
using Member.NativeApp.Services;
using Member.NativeApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Member.NativeApp.Views.Controls;
using Microsoft.AppCenter.Analytics;

namespace Member.NativeApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateCredentialsPage : MemberBasePage
    {
        public UpdateCredentialsPage()
        {
            InitializeComponent();

            // Keeps the page content inside the iOS safe area.
            On<iOS>().SetUseSafeArea(true);
        }

        protected override bool OnBackButtonPressed()
        {
            Navigation.PushAsync(new LoginPage(false));
            // Returning true stops the default back handling, so the login page is pushed on top
            // instead of this page being popped.
            return true;
        }
        
        void VerifyToyrAccount_Clicked(object sender, EventArgs e)
        {
            var properties = new Dictionary<string, string> { { "totalVerify", "1" }, { "totalExitLinks", "1" } };
            AnalyticProvider.Current.LogEvent("verify_you_account", properties);
            // This call is not awaited, so the handler returns before the login address has
            // opened.
            Launcher.OpenAsync(new Uri(UrlConstants.Host + "/login"));
        }
    }
}
