/*
 * Code and name of an offering, listed on providers and search results.
 */
namespace SELREBEX.Foundation.Member.DataContracts.HealthSparq
{
    public class ProviderOfferingModel
    {
        public string ProviderOfferingCode { get; set; }
        public string ProviderOfferingName { get; set; }
    }
}
