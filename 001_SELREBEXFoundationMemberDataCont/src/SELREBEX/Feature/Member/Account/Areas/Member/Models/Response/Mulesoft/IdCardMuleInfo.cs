/*
 * Plain holder of four strings describing an ID card record, with no behavior or validation.
 */
namespace SELREBEX.Feature.Member.Account.Areas.Member.Models.Response.Mulesoft
{
    public class IdCardMuleInfo
    {
        public string CardBack { get; set; }
        public string CardFront { get; set; }
        public string CardRecordId { get; set; }
        public string Pdf { get; set; }
    }
}
