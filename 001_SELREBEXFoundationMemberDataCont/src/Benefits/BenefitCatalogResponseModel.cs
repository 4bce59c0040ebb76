/*
 * Wraps a sequence of benefit catalog entries in a response that extends the shared
 * ResponseBaseModel.
 */
using SELREBEX.Foundation.Member.DataContracts.Json;
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.Benefits
{
  public class BenefitCatalogResponseModel : ResponseBaseModel
  { 
    public IEnumerable<BenefitCatalogEntryResponseModel> Benefits { get; set; }
  }
}
