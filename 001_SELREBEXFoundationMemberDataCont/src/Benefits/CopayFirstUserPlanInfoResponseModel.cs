/*
 * Answers with a single flag whether the member has a copay-first plan.
 */
using SELREBEX.Foundation.Member.DataContracts.Json;

namespace SELREBEX.Foundation.Member.DataContracts.Benefits
{
  public class CopayFirstUserPlanInfoResponseModel : ResponseBaseModel
  {
    public bool HasCopayFirstPlan { get; set; }
  }
}
