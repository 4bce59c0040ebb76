/*
 * Request shape of three plain strings with no defaults or checks, so any of them may be null when
 * sent.
 */
namespace SELREBEX.Feature.Member.TCN.Areas.Member.Models.Request
{
    public class NetworkDataRequestModel
    {

        public string SubscriberContrieveKey { get; set; }
        public string MemberContrieveKey { get; set; }
        public string NetworkType { get; set; }
    }
}
