/*
 * Postal address strings with a Type tag; ExtendedProfileDetails.HomeAddress takes the first
 * address in its list without checking Type.
 */
using System;

namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    public class Address
    {
        public string Type { get; set; }
        public string Addr1 { get; set; }
        public string Addr2 { get; set; }
        public string Addr3 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string County { get; set; }
        public string Zip { get; set; }
    }
}
