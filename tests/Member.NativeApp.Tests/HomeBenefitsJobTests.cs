/*
 * Checks the home and benefits screens end to end and several benefit rules directly. The
 * end-to-end tests sign in through an AppSession, optionally editing the copied server data first,
 * then tap through pages and read the screen text, the Launcher and Share lists that the
 * Essentials stub records, or a page's view model. The theories build view models and helpers with
 * fake loaders and fixed dates and need no server. ContentProvider.Current and the Opened lists
 * are static and live across tests, which is why lists are read with Last() and dictionaries are
 * set only when absent.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Member.NativeApp.Content;
using Member.NativeApp.Models;
using Member.NativeApp.ViewModels.Benefits;
using Member.NativeApp.ViewModels.Helpers;
using SELREBEX.Foundation.Member.DataContracts.Benefits;
using SELREBEX.Foundation.Member.DataContracts.UserModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace Member.NativeApp.Tests
{
    public class HomeBenefitsJobTests
    {
        /// <summary>
        /// changeData runs on the session's copy of the data before the server starts, so its edits
        /// shape what the server serves.
        /// </summary>
        static AppSession SignIn(string user, string password, Action<string> changeData = null)
        {
            var app = new AppSession(changeData);
            app.SignIn(user, password);
            return app;
        }

        [Fact]
        public void Home_shows_member_plan_balance_recent_claim_and_the_entry_cards()
        {
            using var app = SignIn("agarcia", "Sunrise#2024", data =>
            {
                // Turns on the fitness flag for this member's plan and lowers a billing amount
                // from 486.20 to 400.00; the expected balance of $86.20 equals that difference.
                AppSession.Edit(data, "members.json", "\"PlanId\": \"SILVER-IND-DED\",", "\"PlanId\": \"SILVER-IND-DED\", \"Fitness\": true,");
                AppSession.Edit(data, "billing.json", "\"Day\": 20, \"Amount\": 486.20, \"Method\": \"Automatic bank draft (EFT)\", \"Confirmation\": \"EFT-50766\"", "\"Day\": 1, \"Amount\": 400.00, \"Method\": \"Automatic bank draft (EFT)\", \"Confirmation\": \"EFT-50766\"");
            });
            var screen = app.Screen;
            Assert.StartsWith("== HomePage", screen);
            foreach (var text in new[] { "Label: Hi, Ana!", "SILVER-IND-DED", "Label #CurrentBalance: $86.20", "Claim # R2400204", "medicalCostEstimate.component.buttonText",
                "fitnessReimbursement.fitnessReimbursementStartView.button", "Label: Benefits [tap]", "Label: ID Cards [tap]" })
                Assert.Contains(text, screen);

            app.Do("tap findAProvider.findProvidersView.buttonName");
            // Opened only grows during the run, so its newest entry is the one this tap added.
            Assert.Equal(app.Url + "/find-a-provider", Launcher.Opened.Last());
            Assert.StartsWith("== GymReimbursementInstructPage", app.Do("tap fitnessReimbursement.fitnessReimbursementStartView.button"));
        }

        [Fact]
        public void Benefits_overview_cards_lead_to_the_four_benefit_pages()
        {
            using var app = SignIn("jsmith", "Harbor#2024");
            var screen = app.Do("tap Benefits");
            Assert.Contains("Label: Coverage: Jan 01, 2022 - Present", screen);
            foreach (var (card, page) in new[] { ("MEDICAL", "MedicalBenefitsPage"), ("PRESCRIPTION", "PrescriptionBenefitsPage"), ("DENTAL", "DentalBenefitsPage"), ("VISION", "VisionBenefitsPage") })
            {
                Assert.StartsWith("== " + page, app.Do("tap VIEW " + card));
                // Going back after each card returns to BenefitsPage, so the next card tap starts
                // from the same page.
                Assert.StartsWith("== BenefitsPage", app.Do("back"));
            }
        }

        [Fact]
        public void Medical_category_shows_in_and_out_of_network_cost_shares_with_their_tooltips()
        {
            using var app = SignIn("jsmith", "Harbor#2024");
            app.Do("tap Benefits");
            Assert.Contains("Label: Therapy Services [tap]", app.Do("tap VIEW MEDICAL"));
            Assert.StartsWith("== BenefitCategoryPage", app.Do("tap Office Visits"));

            Assert.Contains("Label: $50 copay", app.Do("tap Specialist visit"));
            Assert.StartsWith("== DescriptionTooltip: benefits.expandableBenefitsListView.popups.valueOfAllowedAmountInNetworkTooltipTitle", app.Do("tap copay"));
            app.Do("back");

            // Switching to Out-of-Network changes the shown cost share and which tooltip its label
            // opens.
            app.Do("tap Out-of-Network");
            Assert.Contains("Label: 40% after deductible", app.Do("tap Specialist visit"));
            Assert.StartsWith("== DescriptionTooltip: benefits.expandableBenefitsListView.popups.percentOfAllowedAmountOutOfNetworkTooltipTitle", app.Do("tap of allowed amount"));
        }

        /// <summary>
        /// Each row is a user whose plan gives a different financial summary; the three flags say
        /// whether the billing balance, the cost estimate card and the fitness card must show.
        /// </summary>
        [Theory]
        [InlineData("jsmith", "Harbor#2024", "Image #FamilyTooltip", false, true, true)]
        [InlineData("agarcia", "Sunrise#2024", "Label: Total: $3,500.00", true, true, false)]
        [InlineData("bchen", "Lotus#2024", "Label: Family Deductible", false, true, false)]
        [InlineData("dlee", "Maple#2024", "Image #IndividualOutOfPocketMaxTooltip", false, false, false)]
        [InlineData("kpatel", "Saffron#2024", "Label #DeductiblePhaseDescriptionLabel: benefits.financialSummaryComponentView.deductiblePhaseDescription", true, true, false)]
        [InlineData("tnguyen", "Lagoon#2024", "Link: benefits.financialSummaryComponentView.secondCopaymentModalLink2", true, true, false)]
        public void Home_shows_the_financial_summary_of_the_plan_type_and_the_cards_the_plan_allows(string user, string password, string summary, bool billing, bool costEstimate, bool gym)
        {
            using var app = SignIn(user, password);
            var screen = app.Screen;
            Assert.Contains(summary, screen);
            // No unexpected-error text means the summary loaded without failing.
            Assert.DoesNotContain("global.errorHandling.unexpectedErrorDescription", screen);
            Assert.Equal(billing, screen.Contains("#CurrentBalance"));
            Assert.Equal(costEstimate, screen.Contains("medicalCostEstimate.component.buttonText"));
            Assert.Equal(gym, screen.Contains("fitnessReimbursement.fitnessReimbursementStartView.button"));
        }

        [Fact]
        public void Prescription_page_shows_pharmacy_benefit_tiers_and_opens_formulary_updates()
        {
            using var app = SignIn("jsmith", "Harbor#2024");
            app.Do("tap Benefits");
            var screen = app.Do("tap VIEW PRESCRIPTION");
            foreach (var text in new[] { "Label: Your pharmacy benefit", "Label: $100 per member for tiers 3-5", "Label: $35", "Label: 25% up to $150", "Label: Specialty pharmacy only" })
                Assert.Contains(text, screen);

            app.Do("tap benefits.prescriptionDrugCoverageView.formularyUpdatesButtonText");
            Assert.Equal(app.Url + "/formulary-updates", Launcher.Opened.Last());
        }

        [Fact]
        public void Dental_page_lists_covered_members_and_opens_the_program_link()
        {
            using var app = SignIn("dlee", "Maple#2024");
            app.Do("tap Benefits");
            var screen = app.Do("tap VIEW DENTAL");
            Assert.Contains("Label: Staten Island members are covered through the community dental program.", screen);
            Assert.Contains("Label: Grace H.", screen);

            app.Do("tap Find a program dentist");
            Assert.Equal(app.Url + "/dental/community-program", Launcher.Opened.Last());
        }

        [Fact]
        public void Vision_page_shows_routine_vision_use_of_the_picked_member()
        {
            using var app = SignIn("jsmith", "Harbor#2024");
            app.Do("tap Benefits");
            var screen = app.Do("tap VIEW VISION");
            Assert.Contains("Picker #MemberPicker: John A.", screen);
            Assert.Contains("Label: Used 1 of 1 on", screen);

            screen = app.Do("type MemberPicker Emma");
            // Switching the picker to another member replaces the used-count text with the
            // availability text.
            Assert.Contains("Picker #MemberPicker: Emma", screen);
            Assert.DoesNotContain("Used 1 of 1", screen);
            Assert.Contains("Label: 1 of 1 available every 24 months.", screen);
        }

        [Fact]
        public void Id_cards_carousel_flips_a_card_and_shares_the_chosen_members_card()
        {
            using var app = SignIn("jsmith", "Harbor#2024");
            var screen = app.Do("tap ID Cards");
            // Brackets mark the selected button, so the first card is selected and a button for a
            // fourth card exists.
            Assert.Contains("Button: [1]", screen);
            Assert.Contains("Button: 4", screen);

            app.Do("tap iDCardPage.flipCardButtonText");
            // Reads the view model of the page shown in the last NavigationPage on the stack to
            // check each card's flip state: flipping touches only the first card.
            var cards = ((IdCardViewModel)((NavigationPage)Application.Current.MainPage.Navigation.NavigationStack.Last()).CurrentPage.BindingContext).Cards.ToList();
            Assert.True(cards[0].IsFlipped);
            Assert.False(cards[1].IsFlipped);

            app.Do("tap 2");
            app.Do("tap iDCardPage.shareButtonText");
            // Selecting the second card makes sharing produce that card's PDF, whose recorded path
            // the test then reads back.
            Assert.EndsWith("Card2.pdf", Share.Opened.Last());
            Assert.Contains("Member: Mary Smith", File.ReadAllText(Share.Opened.Last()));
        }

        /// <summary>
        /// A deductible of " n/a " counts as none, as null does; with IsShownTier5 false only four
        /// tiers appear.
        /// </summary>
        [Theory]
        [InlineData("$100 per member", true, true, 5)]
        [InlineData(" n/a ", false, false, 4)]
        [InlineData(null, false, true, 5)]
        public void Drug_coverage_shows_the_pharmacy_deductible_only_when_there_is_one_and_tier_5_only_when_the_plan_shows_it(string deductible, bool deductibleShown, bool showTier5, int tiers)
        {
            // ??= keeps dictionaries that another test has already set.
            ContentProvider.Current.Dictionaries ??= new DictionaryProvider(null);
            var vm = new DrugCoverageViewModel();
            // Each of tiers 1 to 5 gets a 30-day value of "$t" and a 90-day value of "$2t", so the
            // third tier reads $3 and $6.
            vm.Initialize(new RxInformationResponseModel
            {
                RxDeductibleValue = deductible, IsShownTier5 = showTier5,
                Items = Enumerable.Range(1, 5).SelectMany(t => new[] { new RxInformationItem { Tier = t, Value = "$" + t }, new RxInformationItem { Tier = t, Value = "$" + 2 * t, IsLabel90Days = true } }).ToList()
            });
            Assert.Equal(deductibleShown, vm.IsPharmacyDeductibleBlockVisible);
            Assert.Equal(tiers, vm.Tiers.Count());
            Assert.Equal(("$3", "$6"), (vm.Tiers.ElementAt(2).Order30DayValue, vm.Tiers.ElementAt(2).Order90DayValue));
        }

        [Theory]
        [InlineData("loads")]
        [InlineData("empty")]
        [InlineData("fails")]
        public void Benefit_row_loads_its_details_once_and_reports_a_failed_load(string answer)
        {
            int loads = 0, errors = 0;
            // The loader counts each call and checks the request; "fails" throws inside the call
            // itself rather than returning a faulted task, and "empty" answers null.
            var row = new BenefitDetailsViewModel("OON", request =>
            {
                loads++;
                Assert.Equal(("B1", "OON"), (request.Benefit, request.NetworkType));
                return answer == "fails" ? throw new InvalidOperationException() : Task.FromResult(answer == "loads" ? new BenefitDetailsResponseModel() : null);
            }, () => errors++) { Model = new BenefitCatalogEntryResponseModel { Id = "B1" } };

            row.Expand.Execute(null);
            Assert.Equal(answer == "loads", row.IsExpanded);
            Assert.Equal(answer == "loads" ? 0 : 1, errors);
            // The second Execute collapses a loaded row without calling the loader again (loads
            // stays 1), but after a failed or empty load it calls the loader again (loads 2);
            // either way the row ends neither expanded nor busy.
            row.Expand.Execute(null);
            Assert.False(row.IsExpanded);
            Assert.Equal(answer == "loads" ? 1 : 2, loads);
            Assert.False(row.IsBusy);
        }

        /// <summary>
        /// Dates are offsets from the day of a fixed 15:00 moment: an end of 0 is today and still
        /// active, -1 is yesterday and not. A start tomorrow is active only with prior set, and
        /// prior also makes the row with EligInd false active.
        /// </summary>
        [Theory]
        [InlineData(1, null, true, false, false)]
        [InlineData(1, null, true, true, true)]
        [InlineData(-10, 0, true, false, true)]
        [InlineData(-10, -1, true, false, false)]
        [InlineData(-10, null, false, false, false)]
        [InlineData(-10, null, false, true, true)]
        public void Eligibility_is_active_between_its_dates_and_before_the_start_for_prior_eligibility(int startInDays, int? endInDays, bool eligible, bool prior, bool active)
        {
            var today = new DateTime(2026, 3, 10, 15, 0, 0);
            var eligibility = new Eligibility { EffDt = today.Date.AddDays(startInDays), TermDt = endInDays.HasValue ? today.Date.AddDays(endInDays.Value) : null, EligInd = eligible };
            Assert.Equal(active, EligibilityHelper.IsEligibilityActive(eligibility, today, prior));
        }

        /// <summary>
        /// Unflipped shows the front; flipped shows the back, or no image with HasNoImage set when
        /// the back is missing.
        /// </summary>
        [Theory]
        [InlineData(false, false, "front")]
        [InlineData(true, false, null)]
        [InlineData(true, true, "back")]
        public void Id_card_shows_the_flipped_side_and_says_when_that_side_is_missing(bool flipped, bool hasBack, string shown)
        {
            var card = new IdCardItemViewModel { FrontImage = new FileImageSource { File = "front" }, BackImage = hasBack ? new FileImageSource { File = "back" } : null, IsFlipped = flipped };
            Assert.Equal(shown, (card.ChoosenImage as FileImageSource)?.File);
            Assert.Equal(shown == null, card.HasNoImage);
        }
    }
}
