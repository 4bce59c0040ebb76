/*
 * Builds the prescription benefits screen: it logs a screen view and a view event, adds a
 * financial summary only when a product's Cat is "Medical", and shows the prior-to-eligibility
 * message when the current user is flagged as prior eligibility.
 */
using System.Linq;
using SELREBEX.Foundation.Member.DataContracts.UserModels;
using Member.NativeApp.Helpers;
using Member.NativeApp.Services;
using Member.NativeApp.ViewModels.Benefits;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;


namespace Member.NativeApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrescriptionBenefitsPage : MemberBasePage
    {
        public PrescriptionBenefitsPage()
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);
            AnalyticProvider.Current.LogScreenView("PrescriptionBenefits");
            AnalyticProvider.Current.LogEvent("ViewPrescription", "totalViewPrescriptions", "1");

            // Any stops at the first match; a member with no products gets false and no summary is
            // added.
            var product = UserProvider.Current.ExtendedProfile.CoreEligibility.Products.Any(p => p.Cat == "Medical");
            if (product) //check to see if the member has a medical product...
            {
                FinancialSummaryDashboardSection.Children.Add(new Componenets.Benefits.FinancialSummaryComponentView());
            }
            if (UserProvider.Current.IsPriorEligibility)
            {
                // The message is made visible before the helper fills it, which receives a
                // default, all-zero Thickness.
                PriorToEligibilityPresceptionMessage.IsVisible = true;
                PriorToEligibiliyContentHelper.AddPriorToEligibilityMessage(PriorToEligibilityPresceptionMessage, new Thickness());
            }
        }
    }
}
