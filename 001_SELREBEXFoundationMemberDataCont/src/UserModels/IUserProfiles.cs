namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    /// <summary>
    /// Various UserProfiles for different user
    /// </summary>
    public interface IUserProfiles
    {
        /// <summary>
        /// Implementers hold one of each profile kind; any of them may be null.
        /// </summary>
        ExtendedProfile ExtendedProfile { get; set; }

        BasicUserProfile BasicUserProfile { get; set; }

        AdditionalExtendedProfile AdditionalExtendedProfile { get; set; }
    }
}
