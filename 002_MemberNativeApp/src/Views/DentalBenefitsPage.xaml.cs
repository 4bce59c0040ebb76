/*
 * Builds the dental benefits page from XAML, logs a view event and screen view, then adds content
 * that depends on the current user's eligibility read from UserProvider.
 */
using Member.NativeApp.Helpers;
using Member.NativeApp.Services;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DentalBenefitsPage : MemberBasePage
    {
        public DentalBenefitsPage()
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);

            AnalyticProvider.Current.LogEvent("ViewDental", "totalViewDentals", "1");
            AnalyticProvider.Current.LogScreenView("DentalBenefits");

            // Any product with category "Medical" adds the combined coverage view to the end of
            // Container; with none, nothing is added.
            if (UserProvider.Current.ExtendedProfile.CoreEligibility.Products.Any(p => p.Cat == "Medical"))
                Container.Children.Add(new Componenets.Benefits.MedicalDentalCoverageView());

            if (UserProvider.Current.IsPriorEligibility)
            {
                // Shown only for prior-eligibility users.
                PriorToEligibilityMessage.IsVisible = true;
                PriorToEligibiliyContentHelper.AddPriorToEligibilityMessage(PriorToEligibilityMessage);
            }

        }
    }
}
