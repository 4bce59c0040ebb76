namespace Member.NativeApp.Services.Claims
{
    using System.Net.Http;
    using System.Threading.Tasks;

    /// <summary>
    /// Claims service.
    /// </summary>
    public interface IClaimsService
    {
        /// <summary>
        /// Submits the medical claim form async.
        /// </summary>
        /// <returns>The medical claim form async.</returns>
        /// <param name="content">Content.</param>
        Task<bool> SubmitMedicalClaimFormAsync(MultipartFormDataContent content);
    }
}
