/*
 * Holds the progress figures for one accumulator; every amount is nullable, so a missing figure
 * stays distinct from zero.
 */
namespace SELREBEX.Foundation.Member.DataContracts.Benefits
{
  public class DeductibleDetailsProgressResponseModel
  {
    public double? AllowedAmount { get; set; }

    public double? TotalAmountMet { get; set; }

    public double? Progress { get; set; }

    public double? Remaining { get; set; }      
  }
}
