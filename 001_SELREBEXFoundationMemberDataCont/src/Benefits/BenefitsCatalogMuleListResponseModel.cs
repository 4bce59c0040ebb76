/*
 * Groups a sequence of raw catalog entries under a single List property.
 */
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.Benefits
{
  public class BenefitsCatalogMuleListResponseModel
  {
    public IEnumerable<BenefitCatalogMuleEntryResponseModel> List { get; set; }
  }
}
