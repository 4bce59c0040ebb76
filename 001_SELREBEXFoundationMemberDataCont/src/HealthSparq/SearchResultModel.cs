/*
 * One search hit: provider identity and type, networks, board certification, designated-site flag,
 * titles, plans, gender, languages and offerings, together with a single LocationModel.
 */
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.HealthSparq
{
    public class SearchResultModel
    {
        public long Id { get; set; }
        public string Type { get; set; }
        public string Name { get; set; }
        public string ReviewID { get; set; }
        public IEnumerable<string> Networks { get; set; }
        public bool BoardCertified { get; set; }
        public IEnumerable<string> BoardCertification { get; set; }
        public bool DesignatedSite { get; set; }
        /// <summary>
        /// Set independently of Location, which holds only one LocationModel; nothing here ties the
        /// two together.
        /// </summary>
        public int TotalLocationCount { get; set; }
        public IEnumerable<string> Titles { get; set; }
        public IEnumerable<string> Plans { get; set; }
        public string Gender { get; set; }
        public LocationModel Location { get; set; }
        public IEnumerable<string> Languages { get; set; }
        public IEnumerable<ProviderOfferingModel> ProviderOfferings { get; set; }
        /// <summary>
        /// The elements are untyped, so each score keeps whatever raw JSON shape the deserializer
        /// gives it.
        /// </summary>
        public IEnumerable<object> QualityScores { get; set; }
    }
}
