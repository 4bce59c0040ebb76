/*
 * Carries the outcome of an authentication attempt: a status from AuthenticationStatuses, an
 * optional Location, the user profile, and an optional numeric error code.
 */
using System;
using SELREBEX.Foundation.Member.DataContracts.Json;
using SELREBEX.Foundation.Member.DataContracts.UserModels;

namespace SELREBEX.Foundation.Member.DataContracts.Account
{
    public class AuthenticationResultResponseModel : BaseModel
    {
        public Uri Location { get; set; }
        public AuthenticationStatuses Status { get; set; }
        public MemberUserProfile UserProfile { get; set; }
        /// <summary>
        /// Nullable so a response can carry no error code at all.
        /// </summary>
        public int? ErrorCode { get; set; }
        public string MigratedUrl { get; set; }
    }

    public enum AuthenticationStatuses
    {
        Success,
        ActivationIsNotConfirmed,
        ActivationLinkIsExpired,
        UserInactive,
        PasswordIsExpired,
        Migrated
    }
}
