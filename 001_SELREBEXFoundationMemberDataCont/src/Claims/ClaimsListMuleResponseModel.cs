/*
 * Returns the claim list rows inside the shared ResponseBaseModel envelope.
 */
using SELREBEX.Foundation.Member.DataContracts.Json;
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.Claims
{
  public class ClaimsListMuleResponseModel : ResponseBaseModel
  {
    public IEnumerable<ClaimListEntryMuleResponseModel> ClaimLists { get; set; }
  }
}
