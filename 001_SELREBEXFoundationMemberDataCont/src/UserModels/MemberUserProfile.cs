/*
 * Profile bundle implementing IUserProfiles, built through a chain of constructors that take two,
 * three or four profile parts. Each longer constructor calls the next shorter one with this(...)
 * and then sets its own extra part, so every part passed in gets assigned. Properties that no
 * constructor covers keep their defaults until set.
 */
using System;
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    public class MemberUserProfile : IUserProfiles
    {
        /// <summary>
        /// Leaves the two bools false and every other property null.
        /// </summary>
        public MemberUserProfile() { }

        public MemberUserProfile(BasicUserProfile basicUserProfile, ExtendedProfile extendedProfile)
        {
            BasicUserProfile = basicUserProfile;
            ExtendedProfile = extendedProfile;
        }

        public MemberUserProfile(BasicUserProfile basicUserProfile, ExtendedProfile extendedProfile, AdditionalExtendedProfile additionalExtendedProfile) : this(basicUserProfile, extendedProfile)
        {
            AdditionalExtendedProfile = additionalExtendedProfile;
        }

        /// <summary>
        /// Assigns BasicUserProfile and ExtendedProfile through the two-argument constructor, then
        /// AdditionalExtendedProfile, then PCPMembersDetails, in that order.
        /// </summary>
        public MemberUserProfile(BasicUserProfile basicUserProfile, ExtendedProfile extendedProfile, AdditionalExtendedProfile additionalExtendedProfile, PCPDetails pcpDetails) : this(basicUserProfile, extendedProfile, additionalExtendedProfile)
        {
            PCPMembersDetails = pcpDetails;
        }

        public ExtendedProfile ExtendedProfile { get; set; }
        public BasicUserProfile BasicUserProfile { get; set; }
        public AdditionalExtendedProfile AdditionalExtendedProfile { get; set; }
        public PCPDetails PCPMembersDetails { get; set; }
        public IEnumerable<RetrieveSSOLinkMuleResponseModel> SSOLinks { get; set; }
        public Forms Forms { get; set; }
        public string EmbraceHealthPath { get; set; }
        public IEnumerable<string> Benefits { get; set; }
        public bool IsPriorToElig { get; set; }
        public bool IsMedicalProductAvailable { get; set; }
        public DateTime? EligibilityStartDate { get; set; }
        public string ProgramType { get; set; }
    }
}
