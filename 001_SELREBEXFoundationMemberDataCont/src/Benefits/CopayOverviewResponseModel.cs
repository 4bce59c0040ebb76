/*
 * Splits copay progress into five phases, each in the same progress shape: a first copayment,
 * individual and family deductibles, and individual and family second copayments.
 */
namespace SELREBEX.Foundation.Member.DataContracts.Benefits
{
  public class CopayOverviewResponseModel
  {
    public DeductibleDetailsProgressResponseModel FirstCopaymentPhase { get; set; }

    public DeductibleDetailsProgressResponseModel IndividualDeductiblePhase { get; set; }

    public DeductibleDetailsProgressResponseModel FamilyDeductiblePhase { get; set; }

    public DeductibleDetailsProgressResponseModel IndividualSecondCopaymentPhase { get; set; }

    public DeductibleDetailsProgressResponseModel FamilySecondCopaymentPhase { get; set; }
  }
}
