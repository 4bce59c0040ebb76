/*
 * Reports a forgot-username lookup as four flags: whether an id matched, whether several did,
 * whether a notification went out, and eligibility.
 */
using SELREBEX.Foundation.Member.DataContracts.Json;

namespace SELREBEX.Foundation.Member.DataContracts.Account
{
    public class ForgotUserNameResponseModel : ResponseBaseModel
    {
        public bool HasMatchingId { get; set; }
        public bool HasMultipleIds { get; set; }
        public bool NotificationIsSent { get; set; }
        public bool IsEligible { get; set; }
    }
}
