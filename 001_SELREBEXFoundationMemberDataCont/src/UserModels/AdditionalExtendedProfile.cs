/*
 * Nests a member's details and named eligibility groups under a BaseModel, with a name lookup over
 * the groups.
 */
using SELREBEX.Foundation.Member.DataContracts.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    public class AdditionalExtendedProfile : BaseModel
    {
        public AdditionalExtendedProfileDetails AdditionalElig { get; set; }
    }
    public class AdditionalExtendedProfileDetails
    {
        public MemberDetails MemberDet { get; set; }
        public List<AdditionalEligibility> Eligibility { get; set; }

        /// <summary>
        /// Returns the Properties of the first group whose Name matches case-insensitively, or null
        /// if none does; a null Eligibility list, or a null Name reached before a match, throws.
        /// </summary>
        public List<EligProperty> GetPropertiesByName(string name)
        {
            return Eligibility
                        .FirstOrDefault(e => e.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase))?.Properties;
        }
    }
}
