/*
 * Promotion strings carried by SearchResponseModel; even the alert's active setting and the
 * filters and sort are held as plain text, not typed values.
 */
namespace SELREBEX.Foundation.Member.DataContracts.HealthSparq
{
    public class PromotionModel
    {
        public string HeaderMessage { get; set; }
        public string PromotionMessage { get; set; }
        public string AlternateAlertMessage { get; set; }
        public string AlternateAlertMessageActive { get; set; }
        public string DesignatedSitesErrorPage { get; set; }
        public string OptingOutLink { get; set; }
        public string PromotionFilters { get; set; }
        public string PromotionSort { get; set; }
    }
}
