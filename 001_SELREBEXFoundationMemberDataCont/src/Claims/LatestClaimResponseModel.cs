/*
 * Wraps the most recent claim as a summary entry: subscriber, suffix, member, provider, type,
 * claim number and processed-date strings, the status and the member's responsibility amount.
 */
using System;
using SELREBEX.Foundation.Member.DataContracts.Json;

namespace SELREBEX.Foundation.Member.DataContracts.Claims
{
  public class LatestClaimEntryResponseModel
  {
    public string SbsbId { get; set; }

    public string Suffix { get; set; }

    public string ClaimType { get; set; }

    public string ProcessedDate { get; set; }

    public string MemberName { get; set; }

    public string ProviderName { get; set; }  

    public string ClaimNumber { get; set; }

    private string _claimStatusValue;

    public string ClaimStatus
    {
      get
      {
        // A null or empty status passes through as it is; Pending in any casing reads as
        // Processing, while the stored value stays unchanged.
        if(!string.IsNullOrEmpty(_claimStatusValue) && _claimStatusValue.Equals("Pending", StringComparison.InvariantCultureIgnoreCase))
        {
          return "Processing";
        }
        else
        {
          return _claimStatusValue;
        }
      }
      set { _claimStatusValue = value; }
    }

    /// <summary>
    /// A plain double, so an unset amount and zero look the same.
    /// </summary>
    public double ResponsibilityAmount { get; set; }
  }

  public class LatestClaimResponseModel : ResponseBaseModel
  {
    public LatestClaimEntryResponseModel LatestClaim { get; set; }
  }
}
