/*
 * Builds a cost-estimate request: network prefixes, a Providers wrapper listing the providers
 * compared, a claim override, a member key, a treatment id, and city, state and zip. Each
 * ProviderInputVO names a facility and a physician with their networks, addresses and affiliation
 * ids.
 */
using System.Collections.Generic;
using System.Linq;
using Address = SELREBEX.Foundation.Member.DataContracts.UserModels.Address;

namespace SELREBEX.Foundation.Member.DataContracts.TCN.Request
{
    [System.Serializable]
    public class GetCostEstimatesRequestModel
    {
        /// <summary>
        /// NetworkPrefix, Providers and ClaimOverrideValue start non-null, so a new request
        /// serializes as empty values rather than nulls. The member, treatment and location strings
        /// stay null until set.
        /// </summary>
        public IEnumerable<string> NetworkPrefix { get; set; } = Enumerable.Empty<string>();
        public Providers Providers { get; set; } = new Providers();
        public string ClaimOverrideValue { get; set; } = string.Empty;
        public string MemberKey { get; set; }
        public string TreatmentId { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
    }

    [System.Serializable]
    public class Provider
    {
        public ProviderInputVO ProviderInputVO { get; set; }
    }

    [System.Serializable]
    public class ProviderInputVO
    {
        public string FacilityId { get; set; }
        public string FacilityNetwork { get; set; }
        public string PhysicianId { get; set; }
        public string PhysicianNetwork { get; set; }
        public Address PhysicianAddress { get; set; }
        public Address FacilityAddress { get; set; }
        public string PhysicianAffiliationId { get; set; }
        public string FacilityAffiliationId { get; set; }
    }

    [System.Serializable]
    public class Providers
    {
        public IEnumerable<Provider> ProvidersCompared { get; set; } = Enumerable.Empty<Provider>();
    }
}
