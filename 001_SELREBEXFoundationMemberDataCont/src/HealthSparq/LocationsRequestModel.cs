/*
 * Keys for one location request: a provider id, a location id and a plan id.
 */
namespace SELREBEX.Foundation.Member.DataContracts.HealthSparq
{
    public class LocationsRequestModel
    {
        public long ProviderId { get; set; }
        public long LocationId { get; set; }
        public string PlanId { get; set; }
    }
}
