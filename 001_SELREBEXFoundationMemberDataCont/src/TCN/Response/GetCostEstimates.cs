/*
 * Shapes a cost-estimate response: GetCostEstimatesResponseModel wraps GetCostEstimatesReturn,
 * which wraps one CostEstimate. A CostEstimate holds estimate summaries per facility and
 * physician, each with services broken into service lines and an EstimateTotal, plus a
 * prescription summary, a region and account balances. Claim errors use Base.Error at the
 * estimate, summary and service levels.
 */
using System.Collections.Generic;
using System.Linq;

namespace SELREBEX.Foundation.Member.DataContracts.TCN.Response
{
    public class CostEstimate
    {
        /// <summary>
        /// These are the estimate-level claim errors; each summary and each service carries its own
        /// list as well.
        /// </summary>
        public IEnumerable<Base.Error> ClaimErrors { get; set; }
        public IEnumerable<EstimateSummary> EstimateSummaries { get; set; }
        public string MemberKey { get; set; }
        public PrescriptionEstimateSummary PrescriptionEstimateSummary { get; set; }
        public Region Region { get; set; }
        public int TreatmentId { get; set; }
        public IEnumerable<HealthCareAccount> HealthCareAccounts { get; set; }
        public string RequestId { get; set; }
    }

    public class DisallowCodeReason
    {
        public string Code { get; set; }
        public string Reason { get; set; }
    }

    public class Drug
    {
        public string Dosage { get; set; }
        public string DrugName { get; set; }
        public string NdcCode { get; set; }
        /// <summary>
        /// Amounts and counts are nullable, so a missing value stays null and is not read as zero.
        /// </summary>
        public decimal? UnitCost { get; set; }
        public int? Units { get; set; }
        public decimal? TotalCost { get; set; }
        public string SummaryTemplate { get; set; }
    }

    public class EstimateSummary
    {
        public string CostSummaryText { get; set; }
        public string FacilityID { get; set; }
        public string PhysicianID { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// Claim errors for this summary only, separate from CostEstimate.ClaimErrors and from each
        /// Service's own list.
        /// </summary>
        public IEnumerable<Base.Error> ClaimErrors { get; set; }
        public IEnumerable<Service> Services { get; set; }
        public EstimateTotal EstimateTotal { get; set; }
        public bool PreAuthRequired { get; set; }
        public bool ReferralRequired { get; set; }
    }

    public class EstimateTotal
    {
        /// <summary>
        /// These are nullable decimals, so absent amounts stay null, and C# lifted addition carries
        /// that null through, e.g. 12.50m + null is null.
        /// </summary>
        public decimal? TotalAllowedAmount { get; set; }
        public decimal? TotalChargeAmount { get; set; }
        public decimal? TotalCoInsurance { get; set; }
        public decimal? TotalCoPay { get; set; }
        public decimal? TotalDeductibleApplied { get; set; }
        public decimal? TotalDiscountAmount { get; set; }
        public decimal? TotalHealthPlanCovers { get; set; }
        public decimal? TotalHealthPlanPays { get; set; }
        public decimal? TotalHRAAutoPayment { get; set; }
        public decimal? TotalMemberNotCovered { get; set; }
        public decimal? TotalOutOfPocketAmount { get; set; }
    }

    /// <summary>
    /// Adds a HasErrors flag beside the inherited Errors list; the flag is a plain settable value,
    /// not computed from Errors.
    /// </summary>
    public class GetCostEstimatesResponseModel : Base.BaseTCNResponseModel
    {
        public GetCostEstimatesReturn GetCostEstimatesReturn { get; set; }
        public bool HasErrors { get; set; }
    }

    public class GetCostEstimatesReturn
    {
        public CostEstimate CostEstimate { get; set; }
    }

    public class HealthCareAccount
    {
        public decimal? AccountBalance { get; set; }
        public string AccountType { get; set; }
    }

    public class Region
    {
        public string Level { get; set; }
        public string Name { get; set; }
    }

    public class Service
    {
        public decimal? ChargeAmount { get; set; }
        public decimal? AllowedAmount { get; set; }
        public IEnumerable<Base.Error> ClaimErrors { get; set; }
        public decimal? CoInsurance { get; set; }
        public decimal? CoPay { get; set; }
        public decimal? DeductibleApplied { get; set; }
        public decimal? DiscountAmount { get; set; }
        public decimal? HealthPlanCovers { get; set; }
        public decimal? HealthPlanPays { get; set; }
        public decimal? HraAutoPayment { get; set; }
        public decimal? MemberNotCovered { get; set; }
        public string Name { get; set; }
        public decimal? OutOfPocketAmount { get; set; }
        public string ProviderId { get; set; }
        public string EnhancedNetwork { get; set; }
        public string NetworkInd { get; set; }
        public bool AllowMemberChargeEntry { get; set; }
        public string Type { get; set; }
        public IEnumerable<ServiceLine> ServiceLines { get; set; }
        /// <summary>
        /// Provider and member disallow reasons are kept apart, and only the member list feeds
        /// HasMemberDisallowCodeReasons.
        /// </summary>
        public IEnumerable<DisallowCodeReason> ProviderDiallowCodeReasons { get; set; }
        public IEnumerable<DisallowCodeReason> MemberDisallowCodeReasons { get; set; }
        /// <summary>
        /// Recomputed on every read: true only when MemberDisallowCodeReasons is non-null and has
        /// at least one element; null yields false through ??, and an empty list yields false
        /// through Any. Json.NET writes this getter-only value when serializing but cannot set it
        /// when reading.
        /// </summary>
        public bool HasMemberDisallowCodeReasons => MemberDisallowCodeReasons?.Any() ?? false;
    }

    public class ServiceLine
    {
        public decimal? ChargeAmt { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// The id and the units are nullable like the amounts, so absent values stay null.
        /// </summary>
        public int? ServiceLineVOId { get; set; }
        public int? UnitsOfService { get; set; }
    }
}
