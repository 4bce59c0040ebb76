/*
 * Asks for the routine vision coverage of the member identified by MemeCk.
 */
namespace SELREBEX.Foundation.Member.DataContracts.Benefits
{
  public class RoutineVisionCoverageRequestModel
  {
    public string MemeCk { get; set; }
  }
}
