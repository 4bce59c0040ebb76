/*
 * Assembles the whole financial summary: in-network and out-of-network entries, the copay phase
 * overview, a ScBenefitPlanResponseModel of column texts, and modal windows. Flags for the copay
 * plan type and for individual coverage sit alongside; the summary and ScDataSource each carry
 * their own Type string.
 */
using SELREBEX.Foundation.Member.DataContracts.Json;
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.Benefits
{
  public class FinancialSummaryResponseModel : ResponseBaseModel 
  {
    public string Type { get; set; }

    public FinancialSummaryEntryResponseModel InNetworkDeductibles { get; set; }

    public FinancialSummaryEntryResponseModel OutOfNetworkDeductibles { get; set; }

    public CopayOverviewResponseModel Copay { get; set; }

    public ScBenefitPlanResponseModel ScDataSource { get; set; }

    public IEnumerable<ModalWindow> ModalList { get; set; }

    public bool IsCopayNew { get; set; }

    public bool IsFirstCopayPlanType { get; set; }

    public bool IsIndividual { get; set; }
  }
}
