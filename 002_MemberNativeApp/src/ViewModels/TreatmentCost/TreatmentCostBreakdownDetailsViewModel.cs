/*
 * Breaks one amount down into coinsurance, copayment, deductible and not-covered parts, with a
 * visibility flag for each part and the not-covered reasons joined into one text. IsAvailable
 * tells callers whether any part is worth showing.
 */
using System.Collections.Generic;
using System.Linq;
using SELREBEX.Foundation.Member.DataContracts.TCN.Response;

namespace Member.NativeApp.ViewModels.TreatmentCost
{
    /// <summary>
    /// What makes up an amount the member may owe; a part is shown only when it is above zero.
    /// </summary>
    public class TreatmentCostBreakdownDetailsViewModel : BaseViewModel
    {
        public TreatmentCostBreakdownDetailsViewModel(string title, decimal? coinsurance, decimal? copayment, decimal? deductibles, decimal? notCovered, IEnumerable<DisallowCodeReason> notCoveredReasons)
        {
            Title = title;
            CoinsuranceValue = coinsurance;
            CopaymentValue = copayment;
            DedeuctiblesValue = deductibles;
            NotCoveredValue = notCovered;
            // Reasons are joined with single spaces. A null list gives an empty string.
            NotCoveredExplonation = string.Join(" ", notCoveredReasons?.Select(r => r.Reason) ?? Enumerable.Empty<string>());
        }

        public decimal? CoinsuranceValue { get; }

        public decimal? CopaymentValue { get; }

        public decimal? DedeuctiblesValue { get; }

        public decimal? NotCoveredValue { get; }

        public string NotCoveredExplonation { get; }

        /// <summary>
        /// A lifted comparison with null is false, so a missing value stays hidden just like zero.
        /// </summary>
        public bool IsCoinsuranceVisible => CoinsuranceValue > 0;

        public bool IsCopaymentVisible => CopaymentValue > 0;

        public bool IsDedeuctiblesVisible => DedeuctiblesValue > 0;

        public bool IsNotCoveredVisible => NotCoveredValue > 0;

        /// <summary>
        /// For example, coinsurance 0 with a copayment of 20 gives true.
        /// </summary>
        public bool IsAvailable => IsCoinsuranceVisible || IsCopaymentVisible || IsDedeuctiblesVisible || IsNotCoveredVisible;
    }
}
