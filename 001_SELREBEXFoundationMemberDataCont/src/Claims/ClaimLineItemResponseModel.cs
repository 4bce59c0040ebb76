namespace SELREBEX.Foundation.Member.DataContracts.Claims
{
  /// <summary>
  /// One service or drug line of a claim. Each summary names the source field the value comes from.
  /// </summary>
  public class ClaimLineItemResponseModel
  {
    /// <summary>
    /// LineNumber in Mule
    /// </summary>
    public string Id { get; set; }

    /// <summary>
    /// Service_Adj_Status_CD in Mule
    /// </summary>
    public string Status { get; set; }

    /// <summary>
    /// PROVIDER_NAME in Mule
    /// </summary>
    public string MedicalName { get; set; }

    /// <summary>
    /// DRUG_NAME in Mule
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Pharmacy_Name in Mule
    /// </summary>
    public string PharmacyName { get; set; }

    /// <summary>
    /// SERVICE_FROM_DATE-SERVICE_TO_DATE in Mule
    /// </summary>
    public string DateOfService { get; set; }

    /// <summary>
    /// TOTAL_CHG_AMT in Mule
    /// </summary>
    public decimal? AmountBilled { get; set; }

    /// <summary>
    /// ALLOWED_AMT in Mule
    /// </summary>
    public decimal? AllowedAmount { get; set; }

    /// <summary>
    /// SELREBEX Payment Amount in Mule
    /// </summary>
    public decimal? PlanPaid { get; set; }
    
    /// <summary>
    /// HRA_PAID in PBM Mule
    /// </summary>
    public decimal? SelrebexHRAPaidAmount { get; set; }

    /// <summary>
    /// EXP_CD Mule
    /// </summary>
    public string ExplanationCode { get; set; }

    /// <summary>
    /// CAPITATION_PYMT_IND in Mule
    /// </summary>
    public string CapitationPaymentIndicator { get; set; }

    /// <summary>
    /// AUTHORIZATION in Mule
    /// </summary>
    public string Authorization { get; set; }
  }
}
