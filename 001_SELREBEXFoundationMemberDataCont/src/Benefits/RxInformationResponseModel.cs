/*
 * Describes prescription benefit information. Each RxInformationItem row carries a value, an
 * integer tier and a 90-day label flag. The response adds the preventive drug carve-out text, the
 * Rx deductible value, flags that show tier 5 and preventive drugs, and modal windows.
 */
using SELREBEX.Foundation.Member.DataContracts.Json;
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.Benefits
{
  public class RxInformationItem
  {
    public bool IsLabel90Days { get; set; }

    public string Value { get; set; }

    public int Tier { get; set; }
  }

  public class RxInformationResponseModel : ResponseBaseModel
  {
    public string PreventiveDrugDeductibleCarveout { get; set; }

    public bool IsShownTier5 { get; set; }

    public bool IsShownPreventiveDrugs { get; set; }

    public List<RxInformationItem> Items { get; set; }
    
    public string RxDeductibleValue { get; set; }

    public IEnumerable<ModalWindow> ModalList { get; set; }
  }
}
