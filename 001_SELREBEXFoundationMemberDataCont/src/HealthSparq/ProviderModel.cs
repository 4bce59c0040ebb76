/*
 * Holds one provider's detail: identity, titles, gender, languages, credentials, quality data,
 * affiliations and offerings. It has both a single Location and a Locations list of the same
 * LocationModel type, and the two are set independently.
 */
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.HealthSparq
{
    public class ProviderModel
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public IEnumerable<string> Titles { get; set; }
        public string Gender { get; set; }
        public IEnumerable<string> Langugages { get; set; }
        public IEnumerable<string> Credentials { get; set; }
        public QualityModel Quality { get; set; }
        public LocationModel Location { get; set; }
        public IEnumerable<LocationModel> Locations { get; set; }
        public IEnumerable<AffiliationModel> Affiliations { get; set; }
        public IEnumerable<ProviderOfferingModel> ProviderOfferings { get; set; }
    }
}
