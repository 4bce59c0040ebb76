/*
 * Answers a login call with a LoginStatus, a Url, the user's profile and an MFASessionId, on top
 * of the shared response base fields.
 */
using SELREBEX.Foundation.Member.DataContracts.Json;
using SELREBEX.Foundation.Member.DataContracts.UserModels;

namespace SELREBEX.Foundation.Member.DataContracts.Account
{
    public class LoginResponseModel : ResponseBaseModel
    {
        public LoginStatus Status { get; set; }
        public string Url { get; set; }
        public MemberUserProfile UserProfile { get; set; }
        public string MFASessionId { get; set; }
    }
}
