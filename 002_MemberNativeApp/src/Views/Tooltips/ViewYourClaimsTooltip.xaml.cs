/*
 * A modal tooltip page about viewing claims. Building it turns on the iOS safe area, logs a
 * tooltip view and a screen view, and sets the title from the content dictionary. One handler logs
 * a redirect event and opens the host site outside the app, and the other closes the page.
 */
using System;
using Member.NativeApp.Content;
using Member.NativeApp.Services;
using Plugin.Connectivity;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace Member.NativeApp.Views.Tooltips
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewYourClaimsTooltip : MemberBasePage
    {

        public ViewYourClaimsTooltip()
        {
            InitializeComponent();

            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
            AnalyticProvider.Current.LogEvent("ViewYourClaimsTooltip", "totalToolTipViews", "1");
            AnalyticProvider.Current.LogScreenView("ViewYourClaimsTooltip");
            Title = ContentProvider.Current.Dictionaries["claims.claimsLandingPage.tooltips.viewYourClaimsTitle"];
            // The top bar is bound to the page itself, so its bindings resolve against page
            // properties such as Title.
            TopBarPanel.BindingContext = this;
        }

        public void RedirectToWebSite(object sender, EventArgs e)
        {
            var parameters = new Dictionary<string, string> { { "totalClaimRedirect", "1" }, { "totalExitLinks", "1" } };
            AnalyticProvider.Current.LogEvent("claims_redirect_to_website", parameters);
            Launcher.OpenAsync(new Uri(Constants.UrlConstants.Host));
        }

        public async void CloseButtonHandler(object sender, EventArgs e)
        {
            // This removes the top modal page, so the page must have been shown modally and not
            // pushed onto the normal stack.
            await this.Navigation.PopModalAsync();
        }

    }
}
