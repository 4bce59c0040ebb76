namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    /// <summary>
    /// Types of roles for supported for Admin User
    /// </summary>
    public enum SuperUserRoles
    {
        /// <summary>
        /// Undefined is the default value zero, so a user with no assigned role reads as Undefined.
        /// </summary>
        Undefined,
        MemberEmulatorsNonEmp,
        MemberEmulatorsEmp
    }
}
