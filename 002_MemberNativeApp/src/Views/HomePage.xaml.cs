/*
 * Builds the member dashboard. The parameterless constructor binds a HomeViewModel to the page's
 * Navigation, logs a "Dashboard" screen view and sets the slide menu. It then adds sections based
 * on the current user's profile: a financial summary, a billing section and a prior-to-eligibility
 * message. The boolean constructor runs that setup first and can then show a popup. Back presses
 * are swallowed when the page underneath is part of sign-in or password setup.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Member.NativeApp.Services;
using Member.NativeApp.Helpers;
using Member.NativeApp.Views.Popups;
using Member.NativeApp.ViewModels;
using Member.NativeApp.Views.Componenets.Billing;
using System.Reactive.Linq;
using Member.NativeApp.Views.Componenets.Benefits;
using Rg.Plugins.Popup.Services;
using Member.NativeApp.Views.Controls;

namespace Member.NativeApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : BaseMenuContainerPage
    {
        public HomePage()
        {
            InitializeComponent();

            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
            BindingContext = new HomeViewModel(Navigation);

            AnalyticProvider.Current.LogScreenView("Dashboard");

            SlideMenu = GetSlideMenuView();

            // The financial summary is added when at least one eligible product has Cat "Medical";
            // its margin gives 20 units of bottom spacing.
            if (UserProvider.Current.ExtendedProfile.CoreEligibility.Products.Any(p => p.Cat == "Medical"))
            {
                FinancialSummaryDashboardSection.Margin = new Thickness(0,0,0,20);
                FinancialSummaryDashboardSection.Children.Add(new FinancialSummaryComponentView());
            }


            // Finds the signed-in account's entry among the eligibility members by SbsbId; the
            // billing check reads Rel and RequestedMember from it.
            var currentMember = UserProvider.Current.ExtendedProfile.CoreEligibility.Members.FirstOrDefault(u => u.SbsbId == UserProvider.Current.BasicProfile.MemberRelatedAccount.SbsbId);

            // All three conditions must hold. For example, a bill level of "Individual" passes,
            // since case is ignored.
            if (UserProvider.Current.ExtendedProfile.CoreEligibility.Group.BillLevel.Equals("individual", System.StringComparison.OrdinalIgnoreCase) &&
                currentMember.Rel.Equals("subscriber", System.StringComparison.InvariantCultureIgnoreCase) && currentMember.RequestedMember)
            {
                HomeBillingSection.IsVisible = true;
                HomeBillingSection.Children.Add(new HomeBillingSectionView());
            }

            if(UserProvider.Current.IsPriorEligibility)
            {
                PriorToEligibiliyContentHelper.AddPriorToEligibilityMessage(PriorToEligibilityMessageBlock, new Thickness(0, 0, 0, 20));
            }
        }

        public HomePage(bool passwordWasChanged) : this()
        {
            if (passwordWasChanged)
            {
                // Waits two seconds after construction before showing the popup.
                Device.StartTimer(
                    TimeSpan.FromSeconds(2),
                    () =>
                    {
                        PopupNavigation.Instance.PushAsync(new PasswordSuccesfullyChangedPopup());
                        // Returning false stops the timer, so the popup is pushed once.
                        return false;
                    });
            }
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                var pageStack = Application.Current.MainPage.Navigation.NavigationStack;
                if (pageStack.Count > 1)
                {
                    // The second-to-last stack entry is the page back would return to.
                    if (pageStack[pageStack.Count - 2] is LoginPage || pageStack[pageStack.Count - 2] is SetupTouchIDPage || pageStack[pageStack.Count - 2] is SignInWithTemporaryPasswordPage || pageStack[pageStack.Count - 2] is SetNewPasswordPage)
                    {
                        // True consumes the press, so the user stays on the dashboard.
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                Member.NativeApp.Services.ErrorHandlerService.ShowExceptionStackTrace(ex);
                // After the stack trace is shown, the press is still consumed.
                return true;
            }
        }
    }
}
