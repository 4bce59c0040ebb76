/*
 * Holds one address as plain settable strings, with AddressType naming its kind; any field may
 * stay null.
 */
namespace SELREBEX.Foundation.Member.DataContracts.Account
{
    public class AddressInfo
    {
        public string AddressType { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string County { get; set; }
    }
}
