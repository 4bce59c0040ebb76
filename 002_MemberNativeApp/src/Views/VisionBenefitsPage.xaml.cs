/*
 * Builds the vision benefits screen once, in the constructor: it logs analytics, builds a coverage
 * view from the vision/dental datasource plus "Vision" inside a section template, adds a financial
 * summary for members with a Medical product, and shows a prior-eligibility message when the user
 * has prior eligibility.
 */
using System.Collections.Generic;
using System.Linq;
using Member.NativeApp.Content;
using Member.NativeApp.Helpers;
using Member.NativeApp.Services;
using Member.NativeApp.Views.Componenets.Benefits;
using Member.NativeApp.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisionBenefitsPage : MemberBasePage
    {
        public VisionBenefitsPage()
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);

            AnalyticProvider.Current.LogEvent("ViewVision", "totalViewVisions", "1");
            AnalyticProvider.Current.LogScreenView("VisionBenefits");
            var sectionTemplate = new SectionTemplate();
            sectionTemplate.RowDefinitions.Add(new RowDefinition { });
            // ToList makes a new list, so the AddRange below never changes the datasource itself.
            var vision = ContentProvider.Current.Datasources.VisionDentalBenefits?.ToList();
            // With no datasource the list is empty, so the coverage view gets only "Vision".
            if (vision == null)
                vision = new List<string>();
            vision.AddRange(new[] { "Vision" });
            var visionView = new BenefitCoverageView(vision.ToArray(), false, true, false);
            // Placed in row 1, spanning columns 0 to 2 of the template.
            Grid.SetRow(visionView, 1);
            Grid.SetColumn(visionView, 0);
            Grid.SetColumnSpan(visionView, 3);
            sectionTemplate.Children.Add(visionView);
            if (UserProvider.Current.ExtendedProfile.CoreEligibility.Products.Any(p => p.Cat == "Medical"))
            {
                FinancialSummaryDashboardSection.Children.Add(new FinancialSummaryComponentView());
            }

            if (UserProvider.Current.IsPriorEligibility)
            {
                PriorToEligibilityMessage.IsVisible = true;
                PriorToEligibiliyContentHelper.AddPriorToEligibilityMessage(PriorToEligibilityMessage);
            }

            // The finished template is wrapped in a frame and shown as the page's benefit list.
            BenefitList.Content = new ExtendedFrame() {Content = sectionTemplate };
        }
    }
}
