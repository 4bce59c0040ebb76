/*
 * String fields for a group and its subgroup, each with an Id, a Name and a Ck; Size is a string,
 * not a number.
 */
namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    public class Group
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Ck { get; set; }
        public string BillLevel { get; set; }
        public string Size { get; set; }
        public string SubGroupId { get; set; }
        public string SubGroupCk { get; set; }
        public string SubGroupName { get; set; }
    }
}
