/*
 * Describes one practice location in a TCN response: its group, postal address, distance from the
 * searched point, accessibility and new-patient flags, attributes and coordinates.
 */
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.TCN.Response
{
    [System.Serializable]
    public class PracticeLocation
    {
        public string GroupName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public string Country { get; set; }
        public double DistanceFromLocation { get; set; }
        /// <summary>
        /// This flag and AcceptingNewPatient are kept as text, not bool, so whatever value the
        /// service sends is kept as it is.
        /// </summary>
        public string HandicapIndicator { get; set; }
        public string AcceptingNewPatient { get; set; }
        public IEnumerable<LocationAttribute> Attribute { get; set; }
        public Position GeoCoordinates { get; set; }
    }
}
