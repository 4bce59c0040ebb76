/*
 * Describes coverage for one place of service and derives two read-only views from the raw
 * Coverage string and the Liabilities list. Type sorts the entry into not covered, with
 * deductibles, without deductibles or not identified, based on the liabilities whose Id is
 * singleDed or familyDed. Value turns the coverage and the aggregatedCostShare and coveredInFull
 * liabilities into display text, mapping none-like values to Not Covered. Both getters recompute
 * on every read and use the private IsNoneValue and IsNumericValue helpers.
 */
using System.Collections.Generic;
using System.Linq;

namespace SELREBEX.Foundation.Member.DataContracts.Benefits
{
  public class PlaceOfServiceResponseModel
  {
    public string Id { get; set; }

    public string Coverage { get; set; }

    public IEnumerable<Liability> Liabilities { get; set; }

    public string Limitations { get; set; }

    public IEnumerable<string> Notes { get; set; }

    public IEnumerable<string> SaNotes { get; set; }

    public VariationType Type
    {
      get
      {
        // A null or empty Coverage skips every check and returns NotIdentified, even when
        // liabilities are present; a null Liabilities list also ends in NotIdentified.
        if (!string.IsNullOrEmpty(this.Coverage))
        {
          if (this.Coverage == BenefitCoverageStatus.NotCovered)
          {
            return VariationType.NotCovered;
          }

          if (this.Liabilities != null)
          {
            // Example: singleDed "$500" gives WithDeductibles. If singleDed is "None" and no other
            // deductible entry is numeric, the next check returns WithoutDeductibles. With no
            // deductible entries at all, All over the empty set is true, so a non-null list always
            // ends in one of these two results.
            if (this.Liabilities.Any(l => (l.Id == "singleDed" || l.Id == "familyDed") && IsNumericValue(l.Value)))
            {
              return VariationType.WithDeductibles;
            }
            else if (this.Liabilities.Where(l => l.Id == "singleDed" || l.Id == "familyDed").All(l => !IsNumericValue(l.Value)))
            {
              return VariationType.WithoutDeductibles;
            }
          }
        }

        return VariationType.NotIdentified;
      }
    }

    public string Value
    {
      get
      {
        // Coverage is matched with exact, case-sensitive literals here, so "not covered" in other
        // casing falls through to the cost-share branch.
        if (Coverage == "Not Covered")
        {
          // Returns "See Comments" only when Limitations equals it in any casing and Notes holds
          // at least one entry; otherwise the result is "Not Covered".
          if ((Limitations != null) && Limitations.Equals("See Comments", System.StringComparison.InvariantCultureIgnoreCase) && (Notes != null && Notes.Any()))
          {
            return "See Comments";
          }
          else
          {
            return "Not Covered";
          }
        }
        else if (this.Coverage == "Invalid Place of Service")
        {
          return "Not Covered";
        }
        else
        {
          // Every remaining coverage value needs an aggregatedCostShare liability; without one, or
          // with a null Liabilities list, Value is null.
          var propValue = this.Liabilities?.FirstOrDefault(l => l.Id == "aggregatedCostShare");
          if (propValue == null)
          {
            return null;
          }

          // The coveredInFull rules apply only to the two covered statuses, and only when that
          // liability exists; otherwise control goes straight to the final none-like check.
          if (Coverage == "Covered" || Coverage == "Covered with Limitations")
          {
            var coverageRuleLiability = this.Liabilities?.FirstOrDefault(l => l.Id == "coveredInFull");
            if (coverageRuleLiability != null)
            {
              // This check runs first, so coveredInFull "Y" with a cost share of "None" gives "$0"
              // rather than "Not Covered".
              if (coverageRuleLiability.Value.Equals("Y", System.StringComparison.InvariantCultureIgnoreCase) && IsNoneValue(propValue.Value))
              {
                return "$0";
              }

              // Both values must be "Invalid Place of Service", in any casing, for this result.
              if (coverageRuleLiability.Value.Equals("Invalid Place of Service", System.StringComparison.InvariantCultureIgnoreCase) && propValue.Value.Equals("Invalid Place of Service", System.StringComparison.InvariantCultureIgnoreCase))
              {
                return "Not Covered";
              }
              // "Invalid Place of Service" also counts as none-like. So coveredInFull "Invalid
              // Place of Service" with a cost share of "None" misses the previous check and
              // returns "Covered With Limitations", spelled with a capital W.
              if (IsNoneValue(propValue.Value) && IsNoneValue(coverageRuleLiability.Value))
              {
                return "Covered With Limitations";
              }
            }
          }

          // Example: Covered, cost share "$20", coveredInFull "N" reaches this point and returns
          // "$20" verbatim; a cost share of "N/A" returns "Not Covered".
          if (IsNoneValue(propValue.Value))
          {
            return "Not Covered";
          }
          else
          {
            return propValue.Value;
          }
        }
      }
    }

    /// <summary>
    /// Matches the value against seven placeholders, ignoring case; a null value matches none of
    /// them and returns false.
    /// </summary>
    private bool IsNoneValue(string value)
    {
      return string.Equals(value, "No", System.StringComparison.InvariantCultureIgnoreCase)
        || string.Equals(value, "None", System.StringComparison.InvariantCultureIgnoreCase)
        || string.Equals(value, "Not Found", System.StringComparison.InvariantCultureIgnoreCase)
        || string.Equals(value, "Not Applicable", System.StringComparison.InvariantCultureIgnoreCase)
        || string.Equals(value, "Invalid Place of Service", System.StringComparison.InvariantCultureIgnoreCase)
        || string.Equals(value, "Not_Found", System.StringComparison.InvariantCultureIgnoreCase)
        || string.Equals(value, "N/A", System.StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// Counts a value as an amount when it contains $ or %, or equals combinedWithInn in any
    /// casing: "20%" gives true and "None" gives false.
    /// </summary>
    private bool IsNumericValue(string value)
    {
      return value.Contains("$") || value.Contains("%") || value.Equals("combinedWithInn", System.StringComparison.InvariantCultureIgnoreCase);
    }
  }
}
