namespace Member.NativeApp.ViewModels.Claims.MedicalClaims
{
    /// <summary>
    /// Medical claim pages enum.
    /// </summary>
    public enum MedicalClaimPagesEnum
    {
        /// <summary>
        /// The explicit values fix the order of the claim pages.
        /// </summary>
        Patients = 0,
        Procedures = 1,
        Attachments = 2,
        Provider = 3,
        Signature = 4
    }
}
