/*
 * Shows the screen after a username confirmation is sent. It logs an analytics event when built,
 * and sends both the hardware back button and the sign-in button forward to a new LoginPage
 * instead of back.
 */
using System;
using Member.NativeApp.Services;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UsernameConfirmationSentPage : MemberBasePage
    {
        public UsernameConfirmationSentPage()
        {
            InitializeComponent();

            On<iOS>().SetUseSafeArea(true);
            // Logs once per page instance, in the constructor rather than on appearing.
            AnalyticProvider.Current.LogEvent("username_sent");
        }

        protected override bool OnBackButtonPressed()
        {
            Navigation.PushAsync(new LoginPage(false));
            // Returning true marks the back press as handled, so the default pop never runs and
            // the user cannot return to the previous page.
            return true;
        }

        async void GoToSignInButton_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new LoginPage(false));
        }
    }
}
