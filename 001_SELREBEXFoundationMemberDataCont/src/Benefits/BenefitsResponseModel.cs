/*
 * Returns the benefit catalog entries together with a string-keyed dictionary of detailed benefit
 * results, plus two flags describing the copay plan type.
 */
using SELREBEX.Foundation.Member.DataContracts.Json;
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.Benefits
{
  public class BenefitsResponseModel : ResponseBaseModel
  {
    public IEnumerable<BenefitCatalogEntryResponseModel> Benefits { get; set; }

    public IDictionary<string, BenefitDetailsResponseModel> FirstBenefits { get; set; }

    public bool IsFirstCopayPlanType { get; set; }

    public bool IsCopayNew { get; set; }
  }
}
