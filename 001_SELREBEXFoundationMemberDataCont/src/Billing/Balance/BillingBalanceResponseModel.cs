/*
 * Summarizes a member's billing balance: the current balance and invoice amount with their
 * document identifiers and due dates, the last payment, the next due date, the overdue flag and
 * amount, and flags for EFT and automatic payment. Amounts are nullable decimals, so an absent
 * figure is not read as zero.
 */
using System;

namespace SELREBEX.Foundation.Member.DataContracts.Billing.Balance
{
  public class BillingBalanceResponseModel
  {
    public decimal? CurrentBalance { get; set; }

    public decimal? CurrentInvoiceAmount { get; set; }

    public string DocumentId { get; set; }

    public string DocumentUid { get; set; }

    public DateTime? DueDate { get; set; }

    public DateTime? CurrentInvoiceDueDate { get; set; }

    public decimal? LastPaymentAmount { get; set; }

    public DateTime? LastPaymentDate { get; set; }

    public bool PaymentOverdueFlag { get; set; }

    public DateTime? NextDueDate { get; set; }

    public decimal? PaymentOverdueAmount { get; set; }

    public bool IsEFT { get; set; }

    public bool IsAutoPayment { get; set; }
  }
}
