/*
 * Holds one shared content store: the first read of Current creates it, and later reads return the
 * same object. UpdateContent fetches JSON from the given url and replaces the data-source model
 * and the dictionary wrapper. On a failed status or any exception it only logs and breaks into the
 * debugger, so earlier content stays in place.
 */
using SELREBEX.Foundation.Member.DataContracts.Content;
using Member.NativeApp.RestClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;

namespace Member.NativeApp.Content
{
    public class ContentProvider
    {
        static ContentProvider instance;
        private ContentProvider() { }
        public static ContentProvider Current
        {
            get
            {
                if (instance == null)
                {
                    instance = new ContentProvider();
                }
                return instance;
            }
        }

        public DictionaryProvider Dictionaries { get; set; }

        public DataSourceModel Datasources { get; set; }

        /// <summary>
        /// This stays true until an UpdateContent call succeeds or a caller sets Dictionaries.
        /// </summary>
        public bool NoDictionariesData => Dictionaries == null;

        public async Task UpdateContent(IRestClient client, string url)
        {
            try
            {
                int resourceVersion = 1;

                // The version is fixed at 1, so a url "content" is requested as
                // "content?version=1".
                System.Net.Http.HttpResponseMessage response = await client.GetAsync(string.Format("{0}?version={1}", url, resourceVersion));
                if (response.IsSuccessStatusCode)
                {
                    string stringResponse = await response.Content.ReadAsStringAsync();

                    var data = JObject.Parse(stringResponse);

                    JToken dataSources = data.SelectToken("dataSources");

                    // If the response has no "dataSources" token, ToString throws on null, and the
                    // catch leaves both properties unchanged.
                    Datasources = JsonConvert.DeserializeObject<DataSourceModel>(dataSources.ToString());

                    Dictionaries = new DictionaryProvider(data.SelectToken("dictionaries"));
                }
                else
                {
                    System.Console.WriteLine($"Content could not be updated. Code: {response.StatusCode} Message: {response.RequestMessage}");
                    // This pauses an attached debugger after logging.
                    Debugger.Break();
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Content could not be updated. " + ex.Message);
                Debugger.Break();
            }
        }
    
    }
}
