using System.Net.Http;
using System.Threading.Tasks;

namespace Member.NativeApp.RestClient
{
    /// <summary>
    /// The app's HTTP client as its callers use it; JsonClient implements it.
    /// </summary>
    public interface IRestClient
    {
        void AddHeader(string key, string value);
        void RemoveHeader(string key);
        Task<HttpResponseMessage> GetAsync(string address);
        Task<T> GetAsync<T>(string address) where T : class;
        Task<HttpResponseMessage> PostAsync(string address, object dto);
        Task<T> PostAsync<T>(string address, object dto) where T : class;
        Task<HttpResponseMessage> PostFormDataAsync(string address, MultipartFormDataContent content);
    }
}
