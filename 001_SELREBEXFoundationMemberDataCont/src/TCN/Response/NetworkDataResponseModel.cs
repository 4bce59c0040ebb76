/*
 * Network data response: a total record count and a list of entries, each holding SbsbCk, a
 * network prefix, a description and a type as strings.
 */
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.TCN.Response
{
    [System.Serializable]
    public class NetworkDataEntry
    {
        public string SbsbCk { get; set; }
        public string NetworkPrefix { get; set; }
        public string NetworkDescription { get; set; }
        public string NetworkType { get; set; }
    }

    public class NetworkDataResponseModel : Json.ResponseBaseModel
    {
        public int TotalRecords { get; set; }
        public IEnumerable<NetworkDataEntry> NetworkData { get; set; }
    }
}
