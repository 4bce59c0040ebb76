/*
 * Sets up the benefits screen. The constructor builds the slide menu, binds a BenefitViewModel
 * made from the current user's profiles and prior-eligibility flag, fills a message block when
 * that flag is set, and logs analytics. A tap handler logs an event and opens an external
 * authorization page.
 */
using System;
using System.Collections.Generic;
using Member.NativeApp.ViewModels.Benefits;
using Member.NativeApp.Constants;
using Xamarin.Forms;
using Member.NativeApp.Services;
using Member.NativeApp.Content;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Essentials;
using Member.NativeApp.Validation;
using Member.NativeApp.Views.Controls;
using Member.NativeApp.Helpers;

namespace Member.NativeApp.Views
{
    public partial class BenefitsPage : BaseMenuContainerPage
    {
        private BenefitViewModel viewModel;
        
        public BenefitsPage()
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);
            SetSliderMenu();
            // One instance is stored in the field and set as the binding context, so XAML bindings
            // and code share the same view model.
            BindingContext = viewModel = new BenefitViewModel(Navigation, UserProvider.Current.BasicProfile, UserProvider.Current.ExtendedProfile, UserProvider.Current.IsPriorEligibility);
            if (UserProvider.Current.IsPriorEligibility)
            {
                // The block is shown before the helper adds the message, which is given a zero
                // Thickness.
                PriorToEligibilityBenefitsMessageBlock.IsVisible = true;
                PriorToEligibiliyContentHelper.AddPriorToEligibilityMessage(PriorToEligibilityBenefitsMessageBlock, new Thickness());
            }
            
            AnalyticProvider.Current.LogEvent("view_benefits", "totalBenefitsTabViews", "1");
            AnalyticProvider.Current.LogScreenView("Benefits");
           
        }

        public void RedirectToSubmitAuthorization(object sender, EventArgs e)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            attributes.Add("totalAuthorize", "1");
            attributes.Add("totalExitLinks", "1");
            AnalyticProvider.Current.LogEvent("authorization_page_link", attributes);
#pragma warning disable 4014
            // The task is not awaited, so the handler returns at once. The link is
            // UrlConstants.Host followed by the content dictionary value for that key.
            Launcher.OpenAsync(new Uri(UrlConstants.Host + ContentProvider.Current.Dictionaries["benefits.benefitsLandingPage.hIPAANotificationLinkURL"]));
#pragma warning restore 4014
        }

        private void SetSliderMenu()
        {
            // This is called from the constructor before the binding context is assigned.
            SlideMenu = GetSlideMenuView();
        }
    }
}
