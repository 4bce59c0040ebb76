/*
 * Describes one account related to a user: its constituent type and role, email validation state,
 * member keys, birth date and eligibility window, with Age derived from the birth date. Most
 * properties carry PrefixName("BasicUserProfile"), while Dob and GrgrId carry
 * ExcludeFromUserProfile.
 */
using SELREBEX.Foundation.Member.DataContracts.Account;
using SELREBEX.Foundation.Member.DataContracts.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    public class RelatedAccountsModel
    {
        /// <summary>
        /// StringEnumConverter makes Json.NET write and read the enum by its member name instead of
        /// its number.
        /// </summary>
        [PrefixName("BasicUserProfile")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ConstituentType ConstituentType { get; set; }
        [PrefixName("BasicUserProfile")]
        [JsonConverter(typeof(StringEnumConverter))]
        public AccountRole? Role { get; set; }
        [PrefixName("BasicUserProfile")]
        public bool? EmailValidationCompleted { get; set; }
        [PrefixName("BasicUserProfile")]
        public DateTime? EmailValidationExpiryDateTime { get; set; }
        [PrefixName("BasicUserProfile")]
        public string SbsbId { get; set; }
        [PrefixName("BasicUserProfile")]
        public string Suffix { get; set; }
        [PrefixName("BasicUserProfile")]
        public string MemeCk { get; set; }
        [ExcludeFromUserProfile]
        public DateTime? Dob { get; set; }
        /// <summary>
        /// Counts the years between Dob and today's local date, minus one if this year's birthday
        /// hasn't come yet. For example, a birth on day 20 of month 6 with a year difference of 30,
        /// checked on day 10 of month 6, gives 29. A null Dob gives null.
        /// </summary>
        [PrefixName("BasicUserProfile")]
        public int? Age
        {
            get
            {
                if (Dob == null)
                    return null;
                DateTime birthDate = (DateTime)Dob;
                DateTime today = DateTime.Now;
                int age = today.Year - birthDate.Year;
                if (today.Month < birthDate.Month ||
                    (today.Month == birthDate.Month && today.Day < birthDate.Day))
                    age--;
                return age;
            }
        }
        [PrefixName("BasicUserProfile")]
        public DateTime? EligibilityEffectiveDt { get; set; }
        [PrefixName("BasicUserProfile")]
        public DateTime? EligibilityTermDt { get; set; }
        [ExcludeFromUserProfile]
        public string GrgrId { get; set; }
        [PrefixName("BasicUserProfile")]
        public bool EligibilityIndicator { get; set; }

    }
}
