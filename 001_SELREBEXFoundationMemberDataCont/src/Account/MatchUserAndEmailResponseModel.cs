using SELREBEX.Foundation.Member.DataContracts.Json;

namespace SELREBEX.Foundation.Member.DataContracts.Account
{
    /// <summary>
    /// Reports whether a user and email matched and whether a notification was sent.
    /// </summary>
    public class MatchUserAndEmailResponseModel : ResponseBaseModel
    {
        public bool IsMatched { get; set; }
        public bool NotificationIsSent { get; set; }
    }
}
