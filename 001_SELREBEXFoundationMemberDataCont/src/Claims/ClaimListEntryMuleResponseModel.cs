/*
 * Represents one claim row from the claims list, with identifiers, provider and group data,
 * service dates and cost totals, and derives display strings from them. ClaimStatus rewrites a
 * stored Pending as Processing when read. ProcessedDate and DateOfService format dates with the
 * fixed en-US culture, and CalculatedAmount sums the member's cost-share totals. The derived
 * properties have no setters and are recomputed on each read.
 */
using System;
using System.Globalization;

namespace SELREBEX.Foundation.Member.DataContracts.Claims
{
  public class ClaimListEntryMuleResponseModel
  {
    /// <summary>
    /// Backing store for ClaimStatus; it keeps the raw value, so Pending is only mapped when the
    /// property is read.
    /// </summary>
    private string _claimStatusValue;

    /// <summary>
    /// Column "DOCUMENTUID"
    /// </summary>
    public string ClaimId { get; set; }

    /// <summary>
    /// Column "CLAIM_STATUS"
    /// </summary>
    public string ClaimStatus
    {
      // The comparison ignores case, so pending or PENDING both read as Processing; null and any
      // other value pass through unchanged.
      get => string.Equals(_claimStatusValue, ClaimsStatuses.Pending, StringComparison.InvariantCultureIgnoreCase) ? ClaimsStatuses.Processing : _claimStatusValue;
      set => _claimStatusValue = value;
    }

    /// <summary>
    /// Column "CLAIM_TYPE_CD"
    /// </summary>
    public string ClaimType { get; set; }

    public string MemeCk { get; set; }

    public string SbsbId { get; set; }

    public string Suffix { get; set; }

    public string ProviderId { get; set; }

    public string ProviderName { get; set; }

    public string ProviderTin { get; set; }

    /// <summary>
    /// Column "CLAIM_FROM_DATE"
    /// </summary>
    public DateTime? DateOfServiceStart { get; set; }

    /// <summary>
    /// Column "CLAIM_TO_DATE"
    /// </summary>
    public DateTime? DateOfServiceEnd { get; set; }

    /// <summary>
    /// Column "PROVIDER_PAYMENT_DT"
    /// </summary>
    public DateTime? DateOfPayment { get; set; }

    /// <summary>
    /// CLAIM_AMT colum
    /// </summary>
    public decimal? ChargeAmount { get; set; }

    /// <summary>
    /// Column "PROVIDER_PAID_AMT"
    /// </summary>
    public decimal? PaidAmount { get; set; }

    public string GroupId { get; set; }

    public string GroupName { get; set; }

    /// <summary>
    /// L  TOTAL_COSHAR_AMT Mule
    /// </summary>
    public decimal? TotalCopay { get; set; }

    /// <summary>
    ///  L  TOTAL_COSURE_AMT Mule
    /// </summary>        
    public decimal? TotalCoinsurance { get; set; }

    /// <summary>
    ///  L  TOTAL_DEDUCTIBLE_AMT Mule
    /// </summary>
    public decimal? TotalDeductible { get; set; }

    /// <summary>
    ///   L  SELREBEX_HRA_PD_AMT Mule
    /// </summary>
    public decimal? TotalHRAPaid { get; set; }

    /// <summary>
    /// Date (for "CLAM_PROCESSED_TS")
    /// </summary>
    public DateTime? ClaimProcessDate { get; set; }

    public string ProcessedDate
    {
      get
      {
        // With no processed date the result is an empty string, not null.
        if(ClaimProcessDate.HasValue)
        {
          return ClaimProcessDate.Value.ToString("MMM dd, yyyy", new CultureInfo("en-US"));
        }
        else
        {
          return string.Empty;
        }
      }
    }

    /// <summary>
    /// Calim Date of Service
    /// </summary>
    public string DateOfService
    {
      get
      {
        // Both dates are needed; with only a start or only an end the result is an empty string.
        if(DateOfServiceStart.HasValue && DateOfServiceEnd.HasValue)
        {
          // The DateTime equality includes the time of day, so two dates on the same day with
          // different times produce a range instead of one date.
          if(DateOfServiceStart.Value == DateOfServiceEnd.Value)
          {
            return DateOfServiceStart.Value.ToString("MMM dd, yyyy", new CultureInfo("en-US"));
          }
          else
          {
            // Joins the start and end, each in MMM dd, yyyy form, with " - " between them.
            return $"{DateOfServiceStart.Value.ToString("MMM dd, yyyy", new CultureInfo("en-US"))} - {DateOfServiceEnd.Value.ToString("MMM dd, yyyy", new CultureInfo("en-US"))}";
          }
        }
        else
        {
          return string.Empty;
        }
      }
    }

    public decimal CalculatedAmount
    {
      get
      {
        // A missing total counts as zero: copay 20, no coinsurance and deductible 100 give 120.
        // TotalHRAPaid and PaidAmount are not part of this sum.
        var copay = TotalCopay.HasValue ? TotalCopay.Value : decimal.Zero;
        var coinsurance = TotalCoinsurance.HasValue ? TotalCoinsurance.Value : decimal.Zero;
        var deductible = TotalDeductible.HasValue ? TotalDeductible.Value : decimal.Zero;
        return copay + coinsurance + deductible;
      }
    }

    public string MemberName { get; set; }
  }
}
