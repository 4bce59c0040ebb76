/*
 * One member entry with identity, relationship, privacy and Eligibility records; GetElig picks a
 * record by category name. Most identity fields carry ExcludeFromUserProfile, while the title,
 * relationship and privacy fields carry PrefixName("RequestedUser").
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELREBEX.Foundation.Member.DataContracts.Attributes;

namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    public class Member
    {
        [ExcludeFromUserProfile]
        public bool RequestedMember { get; set; }
        [ExcludeFromUserProfile]
        public string SbsbId { get; set; }
        [ExcludeFromUserProfile]
        public string Suffix { get; set; }
        [PrefixName(IsPrefixExist = false)]
        public string Gender { get; set; }
        [ExcludeFromUserProfile]
        public string MemeCk { get; set; }
        [ExcludeFromUserProfile]
        public string FName { get; set; }
        [ExcludeFromUserProfile]
        public string LName { get; set; }
        [ExcludeFromUserProfile]
        public string MidInitial { get; set; }
        [PrefixName("RequestedUser")]
        public string Title { get; set; }
        [PrefixName(IsPrefixExist = false)]
        public string SbsbCk { get; set; }
        [ExcludeFromUserProfile]
        public DateTime? Dob { get; set; }
        [PrefixName("RequestedUser")]
        public string Rel { get; set; }
        [PrefixName("RequestedUser")]
        public string RelType { get; set; }
        [PrefixName("RequestedUser")]
        public bool Privacy { get; set; }
        [PrefixName("RequestedUser")]
        public string PrivacyDesc { get; set; }
        public string PersonId { get; set; }
        public ICollection<Eligibility> Eligibility { get; set; }

        /// <summary>
        /// Returns the first record whose Cat equals productName, ignoring case under the invariant
        /// culture, or null if none does; a null collection throws ArgumentNullException, and a
        /// null Cat reached before a match throws NullReferenceException.
        /// </summary>
        public Eligibility GetElig(string productName)
        {
            return Eligibility.FirstOrDefault(e => e.Cat.Equals(productName, StringComparison.InvariantCultureIgnoreCase));
        }

    }
}
