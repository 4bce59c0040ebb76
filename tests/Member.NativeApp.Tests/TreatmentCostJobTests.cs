/*
 * Tests the treatment cost estimator, from its screens down to a network helper and the filter
 * model. OpenKneeMriResults signs in, searches a treatment and waits with Until for the results
 * page, which the first two tests share as their starting point. The network and clone tests call
 * DomesticNetworkHelper and AverageFiltersModel.Clone directly, with no session.
 */
using System.Collections.Generic;
using System.Linq;
using Member.NativeApp.Helpers;
using Member.NativeApp.Models;
using Member.NativeApp.ViewModels.General;
using SELREBEX.Foundation.Member.DataContracts.Account;
using SELREBEX.Foundation.Member.DataContracts.TCN.Response;
using Xamarin.Essentials;
using Xunit;

namespace Member.NativeApp.Tests
{
    public class TreatmentCostJobTests
    {
        /// <summary>
        /// Leaves the session on the results page; the caller owns the returned session and
        /// disposes it with using.
        /// </summary>
        static AppSession OpenKneeMriResults()
        {
            var app = new AppSession();
            app.SignIn("jsmith", "Harbor#2024");
            app.Do("tap medicalCostEstimate.component.buttonText");
            app.Do("tap medicalCostEstimate.page.searchBarInstructions");
            app.Do("type searchBar knee");
            app.Do("tap MRI of Knee without Contrast");
            Until(app, "tap medicalCostEstimate.page.findButton", "results (");
            return app;
        }

        // The estimator loads off the UI thread; the screen is read again until that load shows.
        static string Until(AppSession app, string command, string text)
        {
            var screen = app.Do(command);
            // Makes at most twenty extra reads; if the text never appears, the last screen is
            // returned anyway and the caller's assertions fail on it.
            for (var i = 0; i < 20 && !screen.Contains(text); i++) screen = app.Do("show");
            return screen;
        }

        [Fact]
        public void Estimate_runs_from_treatment_choice_to_paged_results_details_breakdown_locations_and_phone()
        {
            using var app = OpenKneeMriResults();
            var screen = app.Screen;
            Assert.StartsWith("== TreatmentCostResultsPage", screen);
            Assert.Contains("Brooklyn, NY, 11201", screen);
            Assert.Contains("Label: $2,075.00", screen);
            Assert.Contains("Label: $281.30", screen);
            // The thirteen results are split across pages, and Next page moves to the second one.
            Assert.Contains("results (13)", screen);
            screen = app.Do("tap Next page");
            Assert.Contains("[Page 2]", screen);
            Assert.Contains("Bronx Hub Diagnostic Center", screen);

            app.Do("tap Page 1");
            // The location list opens as its own page; after choosing a location, closing returns
            // to the results, which then show that location's street address.
            Assert.StartsWith("== TreatmentCostLocations", app.Do("tap averageCost.page.item.locations"));
            app.Do("tap Park Slope Orthopedics");
            Assert.Contains("Label: 506 6th St", app.Do("tap CloseButton"));

            // The details page also loads late, so Until waits for its cost figure; the comparison
            // line shows an amount next to the less-than text key.
            screen = Until(app, "tap averageCost.page.item.estimateButton", "$229.84");
            Assert.StartsWith("== TreatmentCostDetailsPage", screen);
            Assert.Contains("Label: Brooklyn Heights Open MRI", screen);
            Assert.Contains("$51.46 averageCost.details.comparisonLess", screen);
            Assert.Contains("Label: $1,660.00", screen);
            Assert.Contains("Label: $229.84", screen);

            Assert.StartsWith("== TreatmentCostBreakdownPage", app.Do("tap averageCost.details.viewEstimatesDetails"));
            // The breakdown row priced at $0.00 opens a tooltip for its service, with coinsurance
            // and deductible shown apart.
            screen = app.Do("tap $0.00");
            Assert.StartsWith("== TreatmentCostBreakdownDetailsTooltip: Radiologist interpretation", screen);
            Assert.Contains("#CoinsuranceValue: $20.04", screen);
            Assert.Contains("#DeductiblesValue: $30.00", screen);
            app.Do("tap CloseButton");
            app.Do("back");

            Assert.StartsWith("== PhoneNumbersListTooltip", app.Do("tap averageCost.page.item.phoneNumbers"));
            app.Do("tap (718) 555-0491");
            Assert.Equal("(718) 555-0491", PhoneDialer.Opened.Last());
        }

        [Fact]
        public void Filters_refuse_an_unknown_zip_and_apply_county_network_and_distance()
        {
            using var app = OpenKneeMriResults();
            // The filter page shows the current ZIP as an entry whose text doubles as its handle,
            // so the next type command targets it as 11201.
            Until(app, "tap claims.claimsLandingPage.filterView.title", "Entry: 11201");
            Assert.Contains("Label: averageCost.filters.invalidZipCode", app.Do("type 11201 99999"));
            // An invalid ZIP makes apply open an explanatory tooltip instead of running the
            // search.
            Assert.StartsWith("== DescriptionTooltip", app.Do("tap averageCost.filters.applyButton"));
            app.Do("tap CloseButton");

            // A ZIP that spans two counties brings up a county picker; choosing the second county
            // and a network narrows the results to three.
            Assert.Contains("(options: Nassau, New Hyde Park, NY | Queens, Glen Oaks, NY)", app.Do("type 99999 11040"));
            app.Do("type \"Nassau, New Hyde Park, NY\" Queens");
            app.Do("tap Harbor Logistics Preferred");
            var screen = Until(app, "tap averageCost.filters.applyButton", "results (3)");
            Assert.Contains("Glen Oaks, NY, 11040", screen);
            Assert.Contains("Label: $1,859.20", screen);
            Assert.Contains("results (3)", screen);
            Assert.Contains("Label: Gowanus Imaging Associates", screen);

            Until(app, "tap claims.claimsLandingPage.filterView.title", "Entry: 11040");
            // A 5-mile radius from this ZIP gives the cannot-estimate message instead of results.
            app.Do("type \"25 mi\" 5 mi");
            Assert.Contains("averageCost.page.cannotCreateEstimate", Until(app, "tap averageCost.filters.applyButton", "averageCost.page.cannotCreateEstimate"));

            Until(app, "tap claims.claimsLandingPage.filterView.title", "Entry: 11040");
            app.Do("tap Preferred Location");
            // Selecting Center of Distinction leaves Preferred Location unchecked and disabled.
            Assert.Contains("[ ] (disabled)" + System.Environment.NewLine + "  Label: Preferred Location", app.Do("tap Center of Distinction"));
        }

        [Fact]
        public void Benefit_category_opens_the_estimator_on_its_own_treatments_and_a_restricted_member_gets_no_choice()
        {
            using var app = new AppSession();
            app.SignIn("jsmith", "Harbor#2024");
            app.Do("tap Benefits");
            app.Do("tap VIEW MEDICAL");
            Assert.Contains("benefits.benefitCoverageView.priorAuthorizationLinkText", Until(app, "tap Diagnostic Tests", "benefits.benefitCoverageView.costEstimateLinkText"));
            // The cost link opens the estimator scoped to the benefit category, so its list holds
            // that category's treatments and not others.
            Assert.StartsWith("== TreatmentCostSelectPage: Diagnostic Tests", app.Do("tap benefits.benefitCoverageView.costEstimateLinkText"));
            var screen = app.Do("tap medicalCostEstimate.page.searchBarInstructions");
            Assert.Contains("Label: Cardiac Stress Test", screen);
            Assert.DoesNotContain("Knee Arthroscopy", screen);

            app.Do("back");
            // Picking the restricted dependent after going back removes the find button along with
            // the selector.
            screen = app.Do("type CustomerPicker Lucas");
            Assert.Contains("Label: medicalCostEstimate.page.treatmentSelectorUnavailable", screen);
            Assert.DoesNotContain("medicalCostEstimate.page.findButton", screen);
        }

        [Theory]
        [InlineData("HLY", true)]
        [InlineData("MSN|HLX", true)]
        [InlineData("MSN|QCN", false)]
        public void Domestic_network_note_needs_every_id_among_the_member_prefixes(string ids, bool expected)
        {
            // There are two member entries, one holding a comma-separated pair of prefixes. Every
            // requested ID must appear among all the prefixes, so HLY matches inside the pair
            // while QCN makes the third row false.
            var networks = new NetworkDataResponseModel { NetworkData = new List<NetworkDataEntry> { new() { NetworkPrefix = "MSN" }, new() { NetworkPrefix = "HLX,HLY" } } };
            Assert.Equal(expected, DomesticNetworkHelper.CheckCombinationOfUserDomesticNetworks(networks, ids.Split('|').ToList()));
        }

        [Fact]
        public void Filters_page_works_on_a_copy_that_leaves_the_applied_filters_as_they_were()
        {
            var applied = new AverageFiltersModel
            {
                AddressInfo = new AddressInfo { Zip = "11201" }, SelectedDomesticNetwork = new List<string>(),
                SpecialtiesViewModel = new ExpandableListViewModel(new[] { new CheckBoxViewModel("Orthopedic Surgery", "ORTH") }, 3)
            };
            // The test requires Clone to copy the address, the network list and the specialties
            // view model deeply, since the edits to the copy below must leave the original's ZIP,
            // list and selection unchanged.
            var copy = (AverageFiltersModel)applied.Clone();
            copy.AddressInfo.Zip = "11040";
            ((List<string>)copy.SelectedDomesticNetwork).Add("HLX,HLY");
            copy.SpecialtiesViewModel.ItemsList[0].SelectCommand.Execute(null);
            Assert.Equal("ORTH", copy.SpecialtiesViewModel.GetSelectedItems().Single());
            Assert.Equal("11201", applied.AddressInfo.Zip);
            Assert.Empty(applied.SelectedDomesticNetwork);
            Assert.Empty(applied.SpecialtiesViewModel.GetSelectedItems());
        }
    }
}
