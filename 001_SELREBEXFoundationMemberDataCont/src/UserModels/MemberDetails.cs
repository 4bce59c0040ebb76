namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    /// <summary>
    /// Identifying keys of the member the additional eligibility refers to.
    /// </summary>
    public class MemberDetails
    {
        public string SbsbCk { get; set; }
        public string SbsbId { get; set; }
        public string Suffix { get; set; }
        public string GrgrId { get; set; }
        public string MemeCk { get; set; }
    }
}
