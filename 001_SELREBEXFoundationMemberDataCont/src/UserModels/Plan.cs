/*
 * Plan naming and type strings, including product type, subtype and metal tier, with no fixed sets
 * of allowed values.
 */
namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    public class Plan
    {
        public string IdPlanName { get; set; }
        public string PlanType { get; set; }
        public string ProductType { get; set; }
        public string ProductSubType { get; set; }
        public string MetalTier { get; set; }
    }
}
