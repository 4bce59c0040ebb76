/*
 * Shapes the billing activity result: a balance summary, an error-alert flag with an HTTP status
 * code, a list of transactions and a list of invoice documents. ActivityResponseModel rows hold
 * receipt, invoice and billing period fields, nearly all of them nullable, so each row may leave
 * fields unset. InvoiceDocumentResponseModel works out for itself whether a document is assigned.
 */
using SELREBEX.Foundation.Member.DataContracts.Json;
using SELREBEX.Foundation.Member.DataContracts.Billing.Balance;
using System.Collections.Generic;
using System;
using System.Net;

namespace SELREBEX.Foundation.Member.DataContracts.Billing.Activitites {
  public class ActivityResponseModel {
    public DateTime? ReceiptCreateDate { get; set; }

    public string Type { get; set; }

    public string PaymentMethodDesc { get; set; }

    public decimal? ReceiptAmount { get; set; }

    public string ConfirmationNumber { get; set; }

    public string CheckNumber { get; set; }

    public bool IsReversalPayment { get; set; }

    public DateTime? DueDate { get; set; }

    public string InvoiceNumber { get; set; }

    public decimal? MonthlyPremium { get; set; }

    public decimal? AmountTotal { get; set; }

    public string DocumentUid { get; set; }

    public string DocumentId { get; set; }

    public DateTime? StartDate { get; set; }

    public DateTime? EndDate { get; set; }

    public DateTime? Date { get; set; }

    public decimal? NetDue { get; set; }

    public bool IsPaymentByCheck { get; set; }
  }

  public class InvoiceDocumentResponseModel {
    public string DocumentId { get; set; }

    public string DocumentUid { get; set; }

    public DateTime? DueDate { get; set; }

    public bool HasAssignedDocument
    {
      // A document counts as assigned only when DueDate has a value and at least one of DocumentId
      // or DocumentUid is non-empty; a DocumentUid with no due date gives false.
      get => (!string.IsNullOrEmpty(DocumentId) || !string.IsNullOrEmpty(DocumentUid)) && DueDate.HasValue;
    }
  }

  public class BillingActivityResponseModel {
    public BillingBalanceResponseModel Balance { get; set; }

    public bool IsErrorAlertShown { get; set; }

    /// <summary>
    /// Being a System.Net.HttpStatusCode enum, this defaults to 0, which is not a defined status,
    /// when nothing sets it.
    /// </summary>
    public HttpStatusCode StatusCode { get; set; }

    public IEnumerable<ActivityResponseModel> Transactions { get; set; }

    public IEnumerable<InvoiceDocumentResponseModel> Invoices { get; set; }
  }
}
