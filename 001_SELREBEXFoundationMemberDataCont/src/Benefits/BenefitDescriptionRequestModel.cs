/*
 * Asks for a benefit description, naming the benefit and the network type as strings.
 */
namespace SELREBEX.Foundation.Member.DataContracts.Benefits
{
  public class BenefitDescriptionRequestModel
  {
    public string Benefit { get; set; }

    public string NetworkType { get; set; }
  }
}
