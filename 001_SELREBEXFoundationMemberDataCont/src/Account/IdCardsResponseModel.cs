/*
 * Returns a member's ID cards as a list of IdCardInfo, alongside Format and Encoding strings and
 * the member and group ids.
 */
using System.Collections.Generic;
using SELREBEX.Foundation.Member.DataContracts.Json;

namespace SELREBEX.Foundation.Member.DataContracts.Account
{
    public class IdCardsResponseModel : ResponseBaseModel
    {
        public string Format { get; set; }
        public string Encoding { get; set; }
        public IList<IdCardInfo> Cards { get; set; }
        public string MemberId { get; set; }
        public string GroupId { get; set; }
    }
}
