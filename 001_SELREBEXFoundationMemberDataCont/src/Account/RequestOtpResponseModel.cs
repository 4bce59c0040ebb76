using SELREBEX.Foundation.Member.DataContracts.Json;

namespace SELREBEX.Foundation.Member.DataContracts.Account
{
    /// <summary>
    /// Reports whether an OTP request was sent, plus the MfaSessionId string returned with it.
    /// </summary>
    public class RequestOtpResponseModel : ResponseBaseModel
    {
        public bool IsSent { get; set; }
        public string MfaSessionId { get; set; }
    }
}
