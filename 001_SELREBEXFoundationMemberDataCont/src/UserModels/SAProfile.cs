/*
 * Holds an IsSaUser flag with a SuperUserRoles sub-role, a user id and a full name; the last three
 * carry ExcludeFromUserProfile.
 */
using SELREBEX.Foundation.Member.DataContracts.Account;
using SELREBEX.Foundation.Member.DataContracts.Attributes;

namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    public class SAProfile
    {
        public bool IsSaUser { get; set; }
        [ExcludeFromUserProfile]
        public SuperUserRoles SaSubRole { get; set; }
        [ExcludeFromUserProfile]
        public string UserId { get; set; }
        [ExcludeFromUserProfile]
        public string FullName { get; set; }
    }
}
