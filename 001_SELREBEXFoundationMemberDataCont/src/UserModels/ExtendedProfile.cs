/*
 * Nests core eligibility data under a BaseModel, with two helpers that pick one address and one
 * member from their lists.
 */
using SELREBEX.Foundation.Member.DataContracts.Attributes;
using SELREBEX.Foundation.Member.DataContracts.Json;
using System.Collections.Generic;
using System.Linq;

namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    public class ExtendedProfile : BaseModel
    {
        public ExtendedProfileDetails CoreEligibility { get; set; }
    }
    public class ExtendedProfileDetails
    {
        public Group Group { get; set; }
        public Plan Plan { get; set; }
        public AdditionalDetails AdditionalDetails { get; set; }
        [ExcludeFromUserProfile]
        public Phone Phone { get; set; }
        [ExcludeFromUserProfile]
        public List<Address> Address { get; set; }
        /// <summary>
        /// Returns the first address in the list regardless of its Type, or null when the list is
        /// null or empty.
        /// </summary>
        public Address HomeAddress => Address?.FirstOrDefault();
        public List<Member> Members { get; set; }
        public List<Product> Products { get; set; }
        public CustSvcInfo CustSvcInfo { get; set; }

        /// <summary>
        /// Returns the first member flagged RequestedMember, or null if there is none; a null
        /// Members list throws ArgumentNullException.
        /// </summary>
        public Member GetRequestedMember()
        {
            return Members.FirstOrDefault(m => m.RequestedMember);
        }
    }
}
