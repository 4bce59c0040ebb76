/*
 * Wraps a JSON token and reads strings from it by JSONPath, falling back to the path text when the
 * token or match is missing.
 */
using Newtonsoft.Json.Linq;

namespace Member.NativeApp.Content
{
    public class DictionaryProvider
    {
        public DictionaryProvider(JToken dictionary)
        {
            Dictionary = dictionary;
        }

        public JToken Dictionary { get; private set; }

        public string this[string path] 
        {
            get
            {
                // For example, a missing "menu.title" returns "menu.title", so callers never
                // receive null.
                if (Dictionary == null || Dictionary.SelectToken(path) == null)
                {
                    return path;
                }
                else
                {
                    return Dictionary.SelectToken(path).Value<string>();
                }
            }            
        }
    }
}
