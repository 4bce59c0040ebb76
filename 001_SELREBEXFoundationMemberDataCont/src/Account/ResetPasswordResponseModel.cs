using SELREBEX.Foundation.Member.DataContracts.Json;

namespace SELREBEX.Foundation.Member.DataContracts.Account
{
    /// <summary>
    /// Reports whether a password reset succeeded and returns the affected user's email and id.
    /// </summary>
    public class ResetPasswordResponseModel : ResponseBaseModel
    {
        public bool IsPasswordReset { get; set; }
        public string UserEmail { get; set; }
        public string UserId { get; set; }
    }
}
