/*
 * Identifies a member by MemeCk, subscriber and group when asking about the copay plan.
 */
namespace SELREBEX.Foundation.Member.DataContracts.Benefits
{
  public class CopayFirstUserPlanInfoRequestModel
  {
    public string MemeCk { get; set; }

    public string SubscriberId { get; set; }

    public string GroupId { get; set; }
  }
}
