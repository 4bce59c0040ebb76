/*
 * Groups individual and family deductible and out-of-pocket-maximum progress for one network side,
 * plus an IsCombinedWithInn flag, all filled by the caller.
 */
namespace SELREBEX.Foundation.Member.DataContracts.Benefits
{
  public class FinancialSummaryEntryResponseModel
  {
    public DeductibleDetailsProgressResponseModel IndividualDeductible { get; set; }

    public DeductibleDetailsProgressResponseModel FamilyDeductible { get; set; }

    public DeductibleDetailsProgressResponseModel IndividualOutOfPocketMax { get; set; }

    public DeductibleDetailsProgressResponseModel FamilyOutOfPocketMax { get; set; }
    
    public bool IsCombinedWithInn { get; set; }
  }
}
