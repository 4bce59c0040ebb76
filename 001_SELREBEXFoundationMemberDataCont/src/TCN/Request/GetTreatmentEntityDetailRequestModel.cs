/*
 * Request for treatment entity details: entity codes, treatment and member keys, filters for
 * network, gender, language, specialty and facility, a search-by section, an optional geographic
 * Location, and paging.
 */
using System.Collections.Generic;
using System.Linq;

namespace SELREBEX.Foundation.Member.DataContracts.TCN.Request
{
    public class TreatmentEntityDetailRequestModel
    {
        /// <summary>
        /// Every list and nested object starts non-null except Location, which stays null until a
        /// caller sets its latitude, longitude and distance.
        /// </summary>
        public IEnumerable<string> EntityCode { get; set; } = Enumerable.Empty<string>();
        public int TreatmentId { get; set; }
        public int MemberContrivedKey { get; set; }
        public IEnumerable<string> Network { get; set; } = Enumerable.Empty<string>();
        public IEnumerable<string> DomesticNetwork { get; set; } = Enumerable.Empty<string>();
        public IEnumerable<string> Gender { get; set; } = Enumerable.Empty<string>();
        public IEnumerable<string> Language { get; set; } = Enumerable.Empty<string>();
        public EntitySearchBy EntitySearchBy { get; set; } = new EntitySearchBy();
        public Location Location { get; set; }
        public IEnumerable<string> Specialty { get; set; } = Enumerable.Empty<string>();
        public IEnumerable<string> Facility { get; set; } = Enumerable.Empty<string>();
        public PaginationDetails PaginationDetails { get; set; } = new PaginationDetails();
    }

    public class Location
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public int TargetDistanceInMiles { get; set; }
    }

    public class PaginationDetails
    {
        /// <summary>
        /// The defaults give the range 1 to 10; both are plain ints and nothing here checks one
        /// against the other.
        /// </summary>
        public int StartIndex { get; set; } = 1;
        public int EndIndex { get; set; } = 10;
    }
}
