/*
 * Wraps one HttpClient for JSON REST calls. Request bodies are serialized with Json.NET and sent
 * as UTF-8 application/json. Typed results come back through GetResponse, which first runs
 * CheckResponse. CheckResponse returns successful responses; for any other response it reads the
 * body, reports it through ErrorHandlerService, disposes the response and throws an Exception
 * carrying that body. Headers, timeout and cookies live on the shared client, so a change to them
 * affects every later call from this instance.
 */
using Member.NativeApp.RestClient;
using Member.NativeApp.Services;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Member.NativeApp
{
    public class JsonClient : IRestClient
    {
        /// <summary>
        /// The handler shares Cookies with the client, so cookies set by responses are sent on
        /// later requests, and every request carries the default header source: app.
        /// </summary>
        public JsonClient()
        {
            Cookies = new CookieContainer();

            var handler = new HttpClientHandler
            {
                CookieContainer = Cookies,
            };

            Client = new HttpClient(handler);
            Client.DefaultRequestHeaders.Add("source", "app");
        }
        /// <summary>
        /// Uses the given client as it is, or a new plain client when given null; Cookies stays
        /// null and no source header is added here.
        /// </summary>
        public JsonClient(HttpClient client)
        {
            Client = client ?? new HttpClient();
        }

        protected readonly HttpClient Client;


        public CookieContainer Cookies { get; set; }

        /// <summary>
        /// Reads and writes the shared client's timeout; HttpClient throws if this is set after the
        /// client has sent its first request.
        /// </summary>
        public TimeSpan Timeout
        {
            get => Client.Timeout;

            set
            {
                Client.Timeout = value;
            }
        }

        protected string StringContentType => "application/json";

        /// <summary>
        /// Adds the header only when the key is not already present, so an existing value for the
        /// same key is left in place.
        /// </summary>
        public void AddHeader(string key, string value)
        {
            if (!Client.DefaultRequestHeaders.Contains(key))
            {
                RemoveHeader(key);
                Client.DefaultRequestHeaders.Add(key, value);
            }
        }

        public void RemoveHeader(string key)
        {
            Client.DefaultRequestHeaders.Remove(key);
        }

        public async Task<T> PostAsync<T>(string address, object dto)
            where T : class
        {
            var json = JsonConvert.SerializeObject(dto);
            var response = await Client.PostAsync(address, new StringContent(json, Encoding.UTF8, StringContentType));
            return await GetResponse<T>(response);
        }

        /// <summary>
        /// The response goes to AuthenticationService.SetAuthHeader before the status check, so
        /// failing responses are passed to it too; a failure then throws from CheckResponse.
        /// </summary>
        public async Task<HttpResponseMessage> PostFormDataAsync(string address, MultipartFormDataContent content)
        {
            var response = await Client.PostAsync(address, content);
            AuthenticationService.SetAuthHeader(response);
            return await CheckResponse(response);
        }


        public async Task<T> PutAsync<T>(string address, object dto)
            where T : class
        {
            var json = JsonConvert.SerializeObject(dto);
            var response = await Client.PutAsync(address, new StringContent(json, Encoding.UTF8, StringContentType));
            return await GetResponse<T>(response);
        }

        /// <summary>
        /// Returns the raw response with no status check and no disposal, so the caller owns it.
        /// </summary>
        public async Task<HttpResponseMessage> GetAsync(string address)
        {
            var response = await Client.GetAsync(address);
            return response;
        }

        public async Task<T> GetAsync<T>(string address)
            where T : class
        {
            var response = await Client.GetAsync(address);
            return await GetResponse<T>(response);
        }

        /// <summary>
        /// Builds the query by plain concatenation with no URL encoding. For example, address
        /// "items" with {a:1, b:2} becomes "items?a=1&amp;b=2", and an empty dictionary leaves
        /// "items?".
        /// </summary>
        public async Task<T> GetAsync<T>(string address, Dictionary<string, string> values)
            where T : class
        {
            var uri = new StringBuilder(address);
            uri.Append("?");

            foreach (var item in values)
            {
                uri.Append(item.Key + "=" + item.Value + "&");
            }

            var response = await Client.GetAsync(uri.ToString().TrimEnd('&'));
            return await GetResponse<T>(response);
        }

        public async Task<T> DeleteAsync<T>(string address)
         where T : class
        {
            var response = await Client.DeleteAsync(address);
            return await GetResponse<T>(response);
        }

        /// <summary>
        /// Same body handling as the generic PostAsync, but the response is returned rather than
        /// parsed, after SetAuthHeader has seen it.
        /// </summary>
        public async Task<HttpResponseMessage> PostAsync(string address, object dto)
        {
            var json = JsonConvert.SerializeObject(dto);
            var response = await Client.PostAsync(address, new StringContent(json, Encoding.UTF8, StringContentType));
            AuthenticationService.SetAuthHeader(response);
            return await CheckResponse(response);
        }

        public async Task PutAsync(string address, object dto)
        {
            var json = JsonConvert.SerializeObject(dto);
            var response = await Client.PutAsync(address, new StringContent(json, Encoding.UTF8, StringContentType));
            await CheckResponse(response);
        }

        public async Task DeleteAsync(string address)
        {
            var response = await Client.DeleteAsync(address);
            await CheckResponse(response);
        }

        /// <summary>
        /// Sends an empty JSON-typed body and deserializes the reply as T.
        /// </summary>
        public async Task<T> PostAsync<T>(string address)
            where T : class
        {
            var response = await Client.PostAsync(address, new StringContent(string.Empty, Encoding.UTF8, StringContentType));
            return await GetResponse<T>(response);
        }

        public async Task<T> PutAsync<T>(string address)
            where T : class
        {
            var response = await Client.PutAsync(address, new StringContent(string.Empty, Encoding.UTF8, StringContentType));
            return await GetResponse<T>(response);
        }

        public async Task PostAsync(string address)
        {
            var response = await Client.PostAsync(address, new StringContent(string.Empty, Encoding.UTF8, StringContentType));
            await CheckResponse(response);
        }

        public async Task PutAsync(string address)
        {
            var response = await Client.PutAsync(address, new StringContent(string.Empty, Encoding.UTF8, StringContentType));
            await CheckResponse(response);
        }

        /// <summary>
        /// Checks the status first, so a failure throws before any read. For T of string the raw
        /// body is returned without parsing; otherwise Json.NET deserializes it, giving null for an
        /// empty body, and the response is disposed.
        /// </summary>
        async Task<T> GetResponse<T>(HttpResponseMessage response)
            where T : class
        {
            await CheckResponse(response);
            var str = await response.Content.ReadAsStringAsync();

            if (typeof(T) == typeof(string))
            {
                return str as T;
            }
            else
            {
                var dto = JsonConvert.DeserializeObject<T>(str);
                response.Dispose();
                return dto;
            }
        }

        /// <summary>
        /// The body text becomes the message of both the reported and the thrown Exception. The
        /// response is disposed before the throw, so callers can't read it afterwards.
        /// </summary>
        async Task<HttpResponseMessage> CheckResponse(HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
            {
                return response;
            }
            else
            {
                var responseDetail = await response.Content.ReadAsStringAsync();
           
                ErrorHandlerService.ShowExceptionStackTrace(new Exception(responseDetail), null);

                response.Dispose();
                throw new Exception(responseDetail);
            }
        }
    }
}
