/*
 * Shows one benefit category. The page binds to itself, puts a navigation bar titled with the
 * category above its content, and fills BenefitList with a framed section holding a coverage view
 * for that category. A financial summary is added only when the current user's eligibility
 * includes a product whose Cat is "Medical". Opening the page logs a detail event carrying the
 * category, plus a screen view.
 */
using SELREBEX.Foundation.Member.DataContracts.UserModels;
using Member.NativeApp.Services;
using Member.NativeApp.Validation;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BenefitCategoryPage : MemberBasePage
	{
        public BenefitCategoryPage (string category)
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);
            BindingContext = this;
            // Inserted at index 0 so the bar becomes the first child of Wrapper, ahead of whatever
            // the XAML placed there.
            Wrapper.Children.Insert(0, new Controls.NavigationBarPanel {
                Title = category,
            });
            // Must be set before the coverage view is built below, since that view is created from
            // Category.
            Category = category;
            
            var section = new Controls.SectionTemplate();
            section.RowDefinitions.Add(new RowDefinition());

            var coverageView = new Componenets.Benefits.BenefitCoverageView(Category);
            // Places the view in row 1, column 0, spanning three columns of the section grid.
            Grid.SetRow(coverageView, 1);
            Grid.SetColumn(coverageView, 0);
            Grid.SetColumnSpan(coverageView, 3);
            
            section.Children.Add(coverageView); 
            BenefitList.Content = new Controls.ExtendedFrame() { Content = section};

            if (UserProvider.Current.ExtendedProfile.CoreEligibility.Products.Any(p => p.Cat == "Medical"))
            {
                FinancialSummaryDashboardSection.Children.Add(new Componenets.Benefits.FinancialSummaryComponentView());
            }


            AnalyticProvider.Current.LogEvent("totalViewMedicalBenefitsDetail", new System.Collections.Generic.Dictionary<string, string>()
            {
                {"benefit_name", category },
                { "totalViewMedicalBenefitsDetail", "1" }
            });
            AnalyticProvider.Current.LogScreenView("MedicalBenefitCategory");
        }

        string _category;
		public string Category
        {
            get { return _category; }
            // Ordinal comparison skips unchanged values, so assigning the same string raises no
            // change notice; OnPropertyChanged takes the caller's name, here Category.
            set
            {
                if (string.Equals(_category, value, StringComparison.Ordinal))
                {
                    return;
                }

                _category = value;
                OnPropertyChanged();
            }
        }
    }
}
