/*
 * Returns the routine vision coverage model inside the shared ResponseBaseModel envelope.
 */
using SELREBEX.Foundation.Member.DataContracts.Json;

namespace SELREBEX.Foundation.Member.DataContracts.Benefits
{
  public class RoutineVisionCoverageResponseModel : ResponseBaseModel
  {
    public RoutineVisionCoverageModel VisionCoverage { get; set; }
  }
}
