/*
 * Wraps one ProviderModel as the payload of a location response.
 */
namespace SELREBEX.Foundation.Member.DataContracts.HealthSparq
{
    public class LocationResponseModel
    {
        public ProviderModel Provider { get; set; }
    }
}
