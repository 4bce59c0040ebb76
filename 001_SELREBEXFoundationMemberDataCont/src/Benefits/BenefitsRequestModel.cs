/*
 * Request filter that names the categories, benefits and networks to look up, each as a string
 * sequence, and extends BaseModel.
 */
using SELREBEX.Foundation.Member.DataContracts.Json;
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.Benefits
{
  public class BenefitsRequestModel : BaseModel
  {
    public IEnumerable<string> Categories { get; set; }

    public IEnumerable<string> Benefits { get; set; }

    public IEnumerable<string> Networks { get; set; }
  }
}
