/*
 * Entity detail response: a total count and an Entity list, each entity carrying identity, gender,
 * languages, email, birth date, networks, specialties, affiliations and practice locations.
 * PrescriptionEstimateSummary supplies CostEstimate's drug list and total cost.
 */
using System.Collections.Generic;
using System.Linq;
using SELREBEX.Foundation.Member.DataContracts.Json;

namespace SELREBEX.Foundation.Member.DataContracts.TCN.Response
{
    public class TreatmentEntityDetailResponseModel : ResponseBaseModel
    {
        /// <summary>
        /// Set independently of Entities; nothing here keeps the two equal.
        /// </summary>
        public int TotalRecords { get; set; }
        public IEnumerable<Entity> Entities { get; set; }
    }

    [System.Serializable]
    public class Entity
    {
        public string EntityCode { get; set; }
        public string Id { get; set; }
        public string FullName { get; set; }
        public string Type { get; set; }
        public string Gender { get; set; }
        public IEnumerable<string> Language { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Nullable, so an absent birth date stays null instead of becoming DateTime.MinValue.
        /// </summary>
        public System.DateTime? BirthDate { get; set; }
        public string Network { get; set; }
        public IEnumerable<string> DomesticNetwork { get; set; }
        public IEnumerable<string> Specialty { get; set; }
        public IEnumerable<Affilation> Affiliation { get; set; }
        public IEnumerable<PracticeLocation> PracticeLocation { get; set; }
    }

    [System.Serializable]
    public class LocationAttribute
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public string DisplayName { get; set; }
        /// <summary>
        /// Starts empty rather than null, unlike every other list in this file.
        /// </summary>
        public IEnumerable<string> PreferredItems { get; set; } = Enumerable.Empty<string>();
    }

    public class PrescriptionEstimateSummary
    {
        public decimal? TotalCost { get; set; }
        public IEnumerable<Drug> Drugs { get; set; }
    }
}
