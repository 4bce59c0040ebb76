/*
 * Pairs a vision service type with text describing how much of it was used.
 */
namespace SELREBEX.Foundation.Member.DataContracts.Benefits
{
  public class VisionAccumulatorModel
  {
    public string TypeOfVisionService { get; set; }

    public string ServiceUsedDetails { get; set; }

  }
}
