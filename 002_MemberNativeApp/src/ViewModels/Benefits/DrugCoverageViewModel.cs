/*
 * Initialize fills the pharmacy fields from one RxInformationResponseModel: the deductible text
 * and whether its block shows, the preventive-drug carve-out text, and one TierViewModel per
 * distinct tier. It then sets IsContentAvailable. A null model gives no deductible, a carve-out of
 * "No" and no tiers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELREBEX.Foundation.Member.DataContracts.Benefits;

namespace Member.NativeApp.ViewModels.Benefits
{
    /// <summary>
    /// Pharmacy coverage: the pharmacy deductible, the preventive drugs carve-out and one row per
    /// drug tier with its 30-day and 90-day values.
    /// </summary>
    public class DrugCoverageViewModel : BaseViewModel
    {
        string rxDeductible;
        bool isPharmacyDeductibleBlockVisible;
        string preventiveDrugDeductibleCarveout;
        IEnumerable<TierViewModel> tiers;

        public string RxDeductible
        {
            get => rxDeductible;
            set => SetProperty(ref rxDeductible, value);
        }

        public bool IsPharmacyDeductibleBlockVisible
        {
            get => isPharmacyDeductibleBlockVisible;
            set => SetProperty(ref isPharmacyDeductibleBlockVisible, value);
        }

        /// <summary>
        /// "No" hides the preventive drugs block.
        /// </summary>
        public string PreventiveDrugDeductibleCarveout
        {
            get => preventiveDrugDeductibleCarveout;
            set => SetProperty(ref preventiveDrugDeductibleCarveout, value);
        }

        public IEnumerable<TierViewModel> Tiers
        {
            get => tiers;
            set => SetProperty(ref tiers, value);
        }

        /// <summary>
        /// Tier 5 is listed only when the plan shows it; a tier's description comes from the
        /// dictionary.
        /// </summary>
        public void Initialize(RxInformationResponseModel model)
        {
            RxDeductible = model?.RxDeductibleValue;
            // The block shows only for deductible text other than None, No or N/A, compared after
            // trimming and ignoring case. So " n/a " hides the block, while "$250" shows it.
            IsPharmacyDeductibleBlockVisible = !string.IsNullOrWhiteSpace(RxDeductible)
                                               && !new[] { "None", "No", "N/A" }.Contains(RxDeductible.Trim(), StringComparer.InvariantCultureIgnoreCase);
            PreventiveDrugDeductibleCarveout = model != null && model.IsShownPreventiveDrugs && !string.IsNullOrWhiteSpace(model.PreventiveDrugDeductibleCarveout)
                ? model.PreventiveDrugDeductibleCarveout
                : "No";

            var items = model?.Items ?? new List<RxInformationItem>();
            // Each tier appears once, in ascending order. Its row takes the value of the tier's
            // first 30-day item and of its first 90-day item, leaving either one null when no such
            // item exists. Example: the items tier 2 30-day, tier 1 90-day and tier 2 90-day give
            // row 1 with only a 90-day value and row 2 with both values.
            Tiers = items.Select(i => i.Tier).Distinct().Where(t => t != 5 || model.IsShownTier5).OrderBy(t => t)
                         .Select(t => new TierViewModel
                         {
                             Tier = t,
                             Description = DictionaryProvider[$"benefits.prescriptionDrugCoverageView.tier{t}Description"],
                             Order30DayValue = items.FirstOrDefault(i => i.Tier == t && !i.IsLabel90Days)?.Value,
                             Order90DayValue = items.FirstOrDefault(i => i.Tier == t && i.IsLabel90Days)?.Value
                         })
                         .ToList();
            IsContentAvailable = true;
        }
    }
}
