/*
 * Defines the coverage status strings that PlaceOfServiceResponseModel compares against with
 * exact, case-sensitive equality, so this text must match the incoming data exactly.
 */
namespace SELREBEX.Foundation.Member.DataContracts.Benefits
{
  public class BenefitCoverageStatus
  {
    public const string NotCovered = "Not Covered";
    public const string Covered = "Covered";
    public const string CoveredWithLimitations = "Covered with Limitations";
    public const string InvalidPlaceOfService = "Invalid Place of Service";
  }
}
