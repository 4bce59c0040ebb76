/*
 * Turns one service from a cost estimate into a breakdown row. It copies the amounts, flags
 * whether the provider is outside the domestic network, and builds a details view model from the
 * service's parts. The commands push modal pages through the given navigation: a details tooltip,
 * which runs only when a part is above zero, and five description tooltips keyed by row. OpenAsync
 * reports push failures through the error handler instead of letting them propagate.
 */
using System;
using System.Threading.Tasks;
using Member.NativeApp.Services;
using Member.NativeApp.Views.Tooltips;
using SELREBEX.Foundation.Member.DataContracts.TCN.Response;
using Xamarin.Forms;

namespace Member.NativeApp.ViewModels.TreatmentCost
{
    /// <summary>
    /// One service of a cost breakdown. Allowed amount and plan payment are hidden for a domestic
    /// network provider.
    /// </summary>
    public class TreatmentCostBreakdownServiceViewModel : BaseViewModel
    {
        /// <summary>
        /// This navigation is used for every modal push, so the row needs the one that belongs to
        /// the page that shows it.
        /// </summary>
        private readonly INavigation navigation;
        private readonly TreatmentCostBreakdownDetailsViewModel details;

        public TreatmentCostBreakdownServiceViewModel(INavigation navigation, Service service, bool isDomesticNetwork)
        {
            this.navigation = navigation;
            Name = service.Name;
            PriceLabel = service.Type;
            ChargeAmount = service.ChargeAmount;
            AllowedAmount = service.AllowedAmount;
            MemberNotCovered = service.MemberNotCovered;
            HealthPlanPays = service.HealthPlanPays;
            OutOfPocketAmount = service.OutOfPocketAmount;
            // The flag is stored inverted, so the view can bind visibility of the hidden amounts
            // to it directly.
            IsNotDomesticNetwork = !isDomesticNetwork;
            // MemberNotCovered feeds both the row's own value and the not-covered part of the
            // details.
            details = new TreatmentCostBreakdownDetailsViewModel(service.Name, service.CoInsurance, service.CoPay, service.DeductibleApplied, service.MemberNotCovered, service.MemberDisallowCodeReasons);

            // The can-execute check reads immutable values, so it never changes after
            // construction.
            ShowDetailsCommand = new RelayCommand(async () => await OpenAsync(new TreatmentCostBreakdownDetailsTooltip(details)), () => IsDetailsAvailable);
            OpenAmountBilledTooltipCommand = TooltipCommand("amountBilled");
            OpenAllowedAmountTooltipCommand = TooltipCommand("allowedAmount");
            OpenNotCoveredTooltipCommand = TooltipCommand("notCovered");
            OpenSELREBEXPaysTooltipCommand = TooltipCommand("selreBexPays");
            OpenYouMayOweTooltipCommand = TooltipCommand("youMayOwe");
        }

        public string Name { get; }

        public string PriceLabel { get; }

        public decimal? ChargeAmount { get; }

        public decimal? AllowedAmount { get; }

        public decimal? MemberNotCovered { get; }

        public decimal? HealthPlanPays { get; }

        public decimal? OutOfPocketAmount { get; }

        public bool IsNotDomesticNetwork { get; }

        public bool IsDetailsAvailable => details.IsAvailable;

        public RelayCommand ShowDetailsCommand { get; }

        public RelayCommand OpenAmountBilledTooltipCommand { get; }

        public RelayCommand OpenAllowedAmountTooltipCommand { get; }

        public RelayCommand OpenNotCoveredTooltipCommand { get; }

        public RelayCommand OpenSELREBEXPaysTooltipCommand { get; }

        public RelayCommand OpenYouMayOweTooltipCommand { get; }

        /// <summary>
        /// The tooltip text is the dictionary entry "averageCost.details.breakdown.{key}Tooltip",
        /// titled with the row's label.
        /// </summary>
        private RelayCommand TooltipCommand(string key)
        {
            // For example, the key "amountBilled" reads its text from
            // "averageCost.details.breakdown.amountBilledTooltip" and its title from
            // "averageCost.details.breakdown.amountBilled".
            return new RelayCommand(async () => await OpenAsync(new DescriptionTooltip(
                DictionaryProvider[$"averageCost.details.breakdown.{key}Tooltip"],
                DictionaryProvider[$"averageCost.details.breakdown.{key}"],
                "CLOSE")));
        }

        /// <summary>
        /// Any exception from the push is caught and shown without being rethrown, so the calling
        /// command does not fail.
        /// </summary>
        private async Task OpenAsync(Page page)
        {
            try
            {
                await navigation.PushModalAsync(page);
            }
            catch (Exception x)
            {
                ErrorHandlerService.ShowExceptionStackTrace(x);
            }
        }
    }
}
