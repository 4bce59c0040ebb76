using System.Threading.Tasks;

namespace Member.NativeApp.Models
{
    /// <summary>
    /// For storing and retrieving of user login session access token
    /// </summary>
    public interface ITokenProvider
    {
        /// <summary>
        /// Returns the stored session access token.
        /// </summary>
        Task<string> GetToken();

        Task SetToken(string token);
    }
}
