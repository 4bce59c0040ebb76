/*
 * Holds one claim adjustment with its billed, allowed and member-responsibility amounts, the
 * adjustment date and the claim identifiers.
 */
using System;
using System.Globalization;

namespace SELREBEX.Foundation.Member.DataContracts.Claims
{
  public class AdjustedDetailsResponseModel
  {
    public decimal? AmountBilled { get; set; }

    public decimal? AllowedAmount { get; set; }

    public decimal? YourResponsibility { get; set; }

    public DateTime? DateAdjusted { get; set; }

    /// <summary>
    /// Formats the date with the fixed en-US culture as MMM dd, yyyy, giving a month abbreviation,
    /// a two-digit day and a four-digit year whatever the server culture; with no date the result
    /// is null.
    /// </summary>
    public string DateAdjustedFormated
    {
      get
      {
        if (DateAdjusted.HasValue)
        {
          return DateAdjusted.Value.ToString("MMM dd, yyyy", new CultureInfo("en-US"));
        }
        else
        {
          return null;
        }
      }
    }

    public string DocumentUid { get; set; }

    public string ClaimType { get; set; }

    public string ClaimId { get; set; }
  }
}
