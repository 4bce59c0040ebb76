/*
 * Returns adjustment entries as line items inside the shared ResponseBaseModel envelope.
 */
using SELREBEX.Foundation.Member.DataContracts.Json;
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.Claims
{
  public class AdjustedClaimListResponseModel : ResponseBaseModel
  {
    public IEnumerable<AdjustedDetailsResponseModel> LineItems { get; set; }
  }
}
