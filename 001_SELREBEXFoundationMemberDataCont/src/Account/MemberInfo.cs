/*
 * Describes one member returned with an address lookup: identifiers, name parts, home and mail
 * address types, and flags for editing and for the requesting user.
 */
namespace SELREBEX.Foundation.Member.DataContracts.Account
{
    public class MemberInfo
    {
        public string MemeCk { get; set; }
        public string FName { get; set; }
        public string MidInitial { get; set; }
        public bool IsAvailableForEditing { get; set; }
        public string HomeAddressType { get; set; }
        public string MailAddressType { get; set; }
        public bool IsRequestedUser { get; set; }
    }
}
