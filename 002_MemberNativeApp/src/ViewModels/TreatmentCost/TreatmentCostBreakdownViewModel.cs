/*
 * Builds the estimate breakdown from a cost response. It picks the first summary that names a
 * physician or facility, makes one row per service, and derives the displayed total, the HRA flag
 * and the totals' details from that summary. When no summary qualifies there are no rows, and
 * totals come from a new EstimateTotal, so the code doesn't need null checks on it. Two commands
 * open modal tooltips through the given navigation. Push failures go to the error handler.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Member.NativeApp.Services;
using Member.NativeApp.Views.Tooltips;
using SELREBEX.Foundation.Member.DataContracts.TCN.Response;
using Xamarin.Forms;

namespace Member.NativeApp.ViewModels.TreatmentCost
{
    /// <summary>
    /// The personal estimate split by service. As on the details page, the personal estimate is the
    /// compared provider's summary, and an HRA auto-payment counts into the total.
    /// </summary>
    public class TreatmentCostBreakdownViewModel : BaseViewModel
    {
        private readonly INavigation navigation;
        private readonly TreatmentCostBreakdownDetailsViewModel details;

        public TreatmentCostBreakdownViewModel(INavigation navigation, GetCostEstimatesResponseModel costModel, bool isDomesticNetwork)
        {
            this.navigation = navigation;
            // Any null along the response chain yields an empty sequence rather than an exception.
            var summaries = costModel?.GetCostEstimatesReturn?.CostEstimate?.EstimateSummaries ?? Enumerable.Empty<EstimateSummary>();
            // A summary with neither ID set is skipped. If none qualifies, summary is null.
            var summary = summaries.FirstOrDefault(s => !string.IsNullOrEmpty(s.PhysicianID) || !string.IsNullOrEmpty(s.FacilityID));
            var total = summary?.EstimateTotal ?? new EstimateTotal();

            Services = (summary?.Services ?? Enumerable.Empty<Service>()).Select(s => new TreatmentCostBreakdownServiceViewModel(navigation, s, isDomesticNetwork)).ToList();
            TotalHRAAutoPayment = total.TotalHRAAutoPayment;
            // A null payment compares false, so the HRA row is hidden.
            IsHraVisible = TotalHRAAutoPayment > 0;
            // This keeps the summary's out-of-pocket total as returned, without the HRA payment
            // added, and it can be null.
            SubtractCost = total.TotalOutOfPocketAmount;
            // A null out-of-pocket amount counts as 0. For example, 150 plus an HRA payment of 50
            // gives 200, formatted as currency in the current culture, such as "$200.00" in en-US.
            TotalOutOfPocketAmount = ((total.TotalOutOfPocketAmount ?? 0) + (IsHraVisible ? TotalHRAAutoPayment.Value : 0)).ToString("C2", CultureInfo.CurrentCulture);
            Disclaimer = DictionaryProvider["averageCost.details.breakdown.disclaimer"];
            // Reasons are gathered from every flagged service. A null summary passes null, and the
            // details constructor turns that into an empty text.
            details = new TreatmentCostBreakdownDetailsViewModel(
                DictionaryProvider["averageCost.details.breakdown.totalEstimatedAmount"],
                total.TotalCoInsurance,
                total.TotalCoPay,
                total.TotalDeductibleApplied,
                total.TotalMemberNotCovered,
                summary?.Services?.Where(s => s.HasMemberDisallowCodeReasons).SelectMany(s => s.MemberDisallowCodeReasons));

            OpenEstimatedAmountTooltipCommand = new RelayCommand(async () => await OpenAsync(new DescriptionTooltip(
                DictionaryProvider["averageCost.details.estimatedAmountTooltipText"],
                DictionaryProvider["averageCost.details.estimatedAmount"],
                "CLOSE")));
            // The command is enabled only when at least one total part is above zero.
            OpenCostDetailsBreakdownDetailsuyTooltipCommand = new RelayCommand(async () => await OpenAsync(new TreatmentCostBreakdownDetailsTooltip(details)), () => IsOOPAmoumtDetailsAvailable);
        }

        public List<TreatmentCostBreakdownServiceViewModel> Services { get; }

        public string TotalOutOfPocketAmount { get; }

        public decimal? TotalHRAAutoPayment { get; }

        /// <summary>
        /// What is left for the member once the HRA auto-payment is deducted.
        /// </summary>
        public decimal? SubtractCost { get; }

        public bool IsHraVisible { get; }

        public bool IsOOPAmoumtDetailsAvailable => details.IsAvailable;

        public string Disclaimer { get; }

        public RelayCommand OpenEstimatedAmountTooltipCommand { get; }

        public RelayCommand OpenCostDetailsBreakdownDetailsuyTooltipCommand { get; }

        /// <summary>
        /// Exceptions from the push are caught and shown, so the command never faults.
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
