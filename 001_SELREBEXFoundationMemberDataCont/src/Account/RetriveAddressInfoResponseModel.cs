using System.Collections.Generic;
using SELREBEX.Foundation.Member.DataContracts.Json;

namespace SELREBEX.Foundation.Member.DataContracts.Account
{
    /// <summary>
    /// Returns MemberInfo and AddressInfo entries as two separate sequences, with no field linking
    /// an address to a member.
    /// </summary>
    public class RetriveAddressInfoResponseModel : ResponseBaseModel
    {
        public IEnumerable<MemberInfo> MemberList { get; set; }
        public IEnumerable<AddressInfo> AddressList { get; set; }
    }
}
