/*
 * Describes one ID card by record id, with front and back sides held both as plain strings and as
 * base64 strings, plus a Pdf string.
 */
namespace SELREBEX.Foundation.Member.DataContracts.Account
{
    public class IdCardInfo
    {                
        public string CardRecordId { get; set; }
        public string CardFront { get; set; }
        public string CardBack { get; set; }
        public string Base64Front { get; set; }
        public string Base64Back { get; set; }
        public string Pdf { get; set; }
    }
}
