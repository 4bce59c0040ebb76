/*
 * Aggregates what is known about a member user for an IUserProfiles consumer: the basic, extended,
 * additional and PCP profiles, the SAProfile, benefits, SSO links, forms and a long set of feature
 * flags. Every flag and string here is stored rather than computed, so whoever builds the object
 * must set each one. Properties carry either ExcludeFromUserProfile or PrefixName with
 * IsPrefixExist false, and some carry neither.
 */
using System;
using System.Collections.Generic;
using SELREBEX.Foundation.Member.DataContracts.Attributes;

namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    public class MemberUser : IUserProfiles
    {
        public SAProfile SaProfile { get; set; }

        [ExcludeFromUserProfile]
        public string SessionId { get; set; }
        public ExtendedProfile ExtendedProfile { get; set; }
        public BasicUserProfile BasicUserProfile { get; set; }
        public IEnumerable<String> Benefits { get; set; }
        [ExcludeFromUserProfile]
        public AdditionalExtendedProfile AdditionalExtendedProfile { get; set; }
        [ExcludeFromUserProfile]
        public PCPDetails PCPMembersDetails { get; set; }
        [ExcludeFromUserProfile]
        public bool UsedAlternateLogIn { get; set; }
        /// <summary>
        /// These boolean flags default to false, so a missing assignment reads as not available.
        /// </summary>
        [PrefixName(IsPrefixExist = false)]
        public bool IsChatAvailable { get; set; }
        [PrefixName(IsPrefixExist = false)]
        public bool IsMedicalProductAvailable { get; set; }
        [PrefixName(IsPrefixExist = false)]
        public bool IsVisionProductAvailable { get; set; }
        [PrefixName(IsPrefixExist = false)]
        public bool IsDentalProductAvailable { get; set; }
        [PrefixName(IsPrefixExist = false)]
        public bool IsPharmacyProductAvailable { get; set; }
        [PrefixName(IsPrefixExist = false)]
        public bool IsHDIRAvailable { get; set; }
        [PrefixName(IsPrefixExist = false)]
        public bool IsEmbraceHealthAvailable { get; set; }
        [PrefixName(IsPrefixExist = false)]
        public bool IsExchangeOrGovtAvailable { get; set; }
        /// <summary>
        /// KeysReimbursementForm and EmbraceHealthPath sit among the flags but are strings, null
        /// until set.
        /// </summary>
        [PrefixName(IsPrefixExist = false)]
        public string KeysReimbursementForm { get; set; }
        [PrefixName(IsPrefixExist = false)]
        public bool IsHsaBenefitWalletAvailable { get; set; }
        [PrefixName(IsPrefixExist = false)]
        public bool IsHsaHealthEquityAvailable { get; set; }
        [PrefixName(IsPrefixExist = false)]
        public bool IsHraAvailable { get; set; }
        [PrefixName(IsPrefixExist = false)]
        public bool IsHraInRunout { get; set; }
        [PrefixName(IsPrefixExist = false)]
        public bool IsFsaMedicalAvailable { get; set; }
        [PrefixName(IsPrefixExist = false)]
        public bool IsFsaMedicalInRunout { get; set; }
        [PrefixName(IsPrefixExist = false)]
        public bool IsFsaChildAvailable { get; set; }
        [PrefixName(IsPrefixExist = false)]
        public bool IsHtacInComplete { get; set; }
        [PrefixName(IsPrefixExist = false)]
        public bool IsPhaInComplete { get; set; }
        [PrefixName(IsPrefixExist = false)]
        public string EmbraceHealthPath { get; set; }
        [PrefixName(IsPrefixExist = false)]
        public bool IsHsaClaimIntegrationAvailable { get; set; }
        [PrefixName(IsPrefixExist = false)]
        public bool IsDebitCardAvailable { get; set; }
        /// <summary>
        /// A stored flag, separate from Eligibility.IsPriorToEligibility, which is computed from
        /// dates; nothing in this class keeps the two in step.
        /// </summary>
        [PrefixName(IsPrefixExist = false)]
        public bool IsPriorToEligibility { get; set; }
        [PrefixName(IsPrefixExist = false)]
        public bool IsWithinEligibilityPlus90 { get; set; }

        /// <summary>
        /// A List here, whereas MemberUserProfile.SSOLinks is an IEnumerable, so copying from that
        /// property into this one needs a conversion such as ToList.
        /// </summary>
        public List<RetrieveSSOLinkMuleResponseModel> SSOLinks { get; set; }
        public Forms Forms { get; set; }
        [ExcludeFromUserProfile]
        public bool PasswordChanged { get; set; }
        /// <summary>
        /// Non-nullable, so an unset value reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime Updated { get; set; }

        [PrefixName(IsPrefixExist = false)]
        public string Programs { get; set; }
        /// <summary>
        /// A string, not the Eligibility class or a set of its records; the two share only the
        /// name.
        /// </summary>
        [PrefixName(IsPrefixExist = false)]
        public string Eligibility { get; set; }
        [PrefixName(IsPrefixExist = false)]
        public string ProgramType { get; set; }
    }
}
