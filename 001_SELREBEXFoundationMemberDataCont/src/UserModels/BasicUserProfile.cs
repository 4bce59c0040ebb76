/*
 * Holds a user account's identity, contact, login and migration fields on top of
 * ResponseBaseModel, plus its related accounts. Three read-only properties compute their values
 * from the stored fields on every read, and none of them is cached.
 */
using SELREBEX.Foundation.Member.DataContracts.Account;
using SELREBEX.Foundation.Member.DataContracts.Attributes;
using SELREBEX.Foundation.Member.DataContracts.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    public class BasicUserProfile : ResponseBaseModel
    {
        public string UserId { get; set; }
        public string ExtuId { get; set; }
        public string UserName { get; set; }
        public string ContactId { get; set; }
        public bool? IsActive { get; set; }
        public string FirstName { get; set; }
        public string MiddleInitial { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string HomePhone { get; set; }
        public string WorkPhone { get; set; }
        public string CellPhone { get; set; }
        public string ZipCode { get; set; }
        [ExcludeFromUserProfile]
        public DateTime? LastLoginDateTime { get; set; }
        [ExcludeFromUserProfile]
        public DateTime? LastPwdChangeDateTime { get; set; }
        public bool? ForcePwdChange { get; set; }
        public string LastLoginAttemptResult { get; set; }
        public string LastLoginAttemptDtTime { get; set; }
        public string Notes { get; set; }

        public DateTime? CreationDate { get; set; }
        public bool MfaEnabled { get; set; }
        public bool IsMigratedUser { get; set; }
        public bool IsMigrationComplete { get; set; }
        public string PersonId { get; set; }

        public List<RelatedAccountsModel> RelatedAccounts { get; set; }

        public RelatedAccountsModel MemberRelatedAccount
        {
            get
            {
                // Returns the first related account whose ConstituentType is Member, or null for a
                // null, empty or unmatched list; the null-conditional Any keeps a null list from
                // reaching FirstOrDefault, which would throw.
                return RelatedAccounts?.Any() == true ? RelatedAccounts
                                .FirstOrDefault(x => x.ConstituentType == ConstituentType.Member) : null;
            }
        }

        /// <summary>
        /// For parts A, B and C this gives "A B. C"; a blank initial gives "A C", and a null last
        /// name leaves a trailing space.
        /// </summary>
        [ExcludeFromUserProfile]
        public string FullName => FirstName +
                                  " " +
                                  (string.IsNullOrWhiteSpace(MiddleInitial)
                                      ? string.Empty
                                      : MiddleInitial + ". ") + (LastName ?? string.Empty);

        /// <summary>
        /// Cuts the name at the first '@', so an '@' at index 5 keeps five characters; with no '@'
        /// UserName comes back whole, and a null UserName throws.
        /// </summary>
        [ExcludeFromUserProfile]
        public string ShortUsername => UserName.Contains("@") ? UserName.Substring(0, UserName.IndexOf("@")) : UserName;
    }
}
