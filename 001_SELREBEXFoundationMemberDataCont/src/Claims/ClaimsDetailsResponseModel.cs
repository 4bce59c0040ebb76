using SELREBEX.Foundation.Member.DataContracts.Json;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SELREBEX.Foundation.Member.DataContracts.Claims
{
  /// <summary>
  /// Claim header totals together with its line items. The fields marked Computed are set by the
  /// caller, not from source data.
  /// </summary>
  public class ClaimsDetailsResponseModel : ResponseBaseModel
  {
    /// <summary>
    /// DOCUMENTUID
    /// </summary>
    public string Id { get; set; }

    /// <summary>
    /// Can be null when no lines were returned.
    /// </summary>
    public IEnumerable<ClaimLineItemResponseModel> LineItems { get; set; }

    /// <summary>
    /// TOTAL_CHG_AMT
    /// </summary>
    public decimal? AmountBilled { get; set; }

    /// <summary>
    /// Computed
    /// </summary>
    public decimal? DisallowedAmount { get; set; }

    /// <summary>
    /// PROVIDER_PAID_AMT
    /// </summary>
    public decimal? SELREBEXPaid { get; set; }

    /// <summary>
    /// (For PBM data) HRA_PAID
    /// From Claim Service MULE - SELREBEX_HRA_PD_AMT
    /// </summary>
    public decimal? HRAPaid { get; set; }

    /// <summary>
    /// Computed
    /// </summary>
    public decimal? ThirdPartyPaid { get; set; }

    /// <summary>
    /// Computed
    /// </summary>
    public decimal? OutOfPocket { get; set; }

    /// <summary>
    /// RebatePayment = REBATE_AMT
    /// </summary>
    public decimal? RebateAmount { get; set; }

    /// <summary>
    /// ViewAdjustment = ADJ_IND
    /// </summary>
    public bool ViewAdjustment { get; set; }

    /// <summary>
    /// Is HRA eligible benefit
    /// </summary>
    public bool HraEligible { get; set; }

    /// <summary>
    /// DOCUMENTUID
    /// </summary>
    public string DocumentUid { get; set; }
    
    /// <summary>
    /// Processed date
    /// </summary>
    public DateTime? ClaimProcessedDate { get; set; }

    /// <summary>
    /// Empty string when there is no processed date, matching the claims list format.
    /// </summary>
    public string ProcessedDate
    {
      get
      {
        if(ClaimProcessedDate.HasValue)
        {
          return ClaimProcessedDate.Value.ToString("MMM dd, yyyy", new CultureInfo("en-US"));
        }
        else
        {
          return string.Empty;
        }
      }
    }
  }
}
