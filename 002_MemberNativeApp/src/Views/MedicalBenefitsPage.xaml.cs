/*
 * Builds the medical benefits screen: after loading its layout it keeps content within the iOS
 * safe area, logs a screen view and view event, and adds a notice for prior-to-eligibility users.
 */
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Member.NativeApp.Services;
using Member.NativeApp.RestClient;
using Member.NativeApp.Helpers;
using Member.NativeApp.Models;

namespace Member.NativeApp.Views
{ 
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MedicalBenefitsPage : MemberBasePage
    {
        public MedicalBenefitsPage()
        {
            InitializeComponent();

            On<iOS>().SetUseSafeArea(true);
            AnalyticProvider.Current.LogScreenView("MedicalBenefits");
            AnalyticProvider.Current.LogEvent("ViewMedical", "totalViewMedicals", "1");
            if (UserProvider.Current.IsPriorEligibility)
            {
                // Runs after InitializeComponent, which creates the target element; the Thickness
                // sets only a 20-unit bottom margin.
                PriorToEligibiliyContentHelper.AddPriorToEligibilityMessage(PriorToeligibilityMedicalBenefitsMessage, new Thickness(0, 0, 0, 20));
            }

        }

    }
}
