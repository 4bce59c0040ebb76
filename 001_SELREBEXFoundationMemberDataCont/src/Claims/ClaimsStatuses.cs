/*
 * Holds the claim status names and case-insensitive checks on them. IsProcessing treats Pending
 * and Processing alike, in line with the Pending-to-Processing mapping in the claim models; a null
 * status matches neither check.
 */
using System;

namespace SELREBEX.Foundation.Member.DataContracts.Claims
{
  public static class ClaimsStatuses
  {
    public const string Pending = "Pending";
    public const string Processing = "Processing";
    public const string Denied = "Denied";

    public static bool IsProcessing(string status)
    {
      return string.Equals(status, Pending, StringComparison.InvariantCultureIgnoreCase) ||
        string.Equals(status, Processing, StringComparison.InvariantCultureIgnoreCase);
    }

    public static bool IsDenied(string status)
    {
      return string.Equals(status, Denied, StringComparison.InvariantCultureIgnoreCase);
    }
  }
}
