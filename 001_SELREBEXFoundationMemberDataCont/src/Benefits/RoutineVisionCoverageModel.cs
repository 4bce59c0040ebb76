/*
 * Holds the vision accumulators, each pairing a service type with its usage.
 */
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.Benefits
{
  public class RoutineVisionCoverageModel
  {
    public IEnumerable<VisionAccumulatorModel> VisionAccumulators { get; set; }
  }
}
