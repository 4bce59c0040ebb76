/*
 * Stores the session token under one preferences key and reads it back, giving an empty string
 * when no token has been set. Both calls do their work at once and return completed tasks.
 */
using System.Threading.Tasks;
using Member.NativeApp.Models;
using Xamarin.Essentials;

namespace Member.NativeApp.Services
{
    /// <summary>
    /// Keeps the session token in the device preferences.
    /// </summary>
    public class TokenProvider : ITokenProvider
    {
        private const string TokenKey = "AuthToken";

        public Task<string> GetToken()
        {
            return Task.FromResult(Preferences.Get(TokenKey, string.Empty));
        }

        public Task SetToken(string token)
        {
            Preferences.Set(TokenKey, token);
            return Task.CompletedTask;
        }
    }
}
