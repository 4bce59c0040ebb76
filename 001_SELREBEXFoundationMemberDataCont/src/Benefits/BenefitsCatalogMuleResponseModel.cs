/*
 * Forms the top level of the raw catalog shape, holding a sequence of entry groups.
 */
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.Benefits
{
  public class BenefitsCatalogMuleResponseModel
  {
    public IEnumerable<BenefitsCatalogMuleListResponseModel> Benefits { get; set; }
  }
}
