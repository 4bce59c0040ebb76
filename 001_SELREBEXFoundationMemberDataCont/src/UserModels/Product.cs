/*
 * One product record made of plain strings; ProductId and Cat have same-named counterparts on
 * Eligibility, though nothing here joins the two.
 */
namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    public class Product
    {
        public string ProductId { get; set; }
        public string Cat { get; set; }
        public string LobId { get; set; }
        public string LobDesc { get; set; }
        public string PlanId { get; set; }
        public string FacetsPlanName { get; set; }
        public string ProductDesc { get; set; }
        public string ClassId { get; set; }
        public string DedType { get; set; }
        public string PlanType { get; set; }
    }
}
