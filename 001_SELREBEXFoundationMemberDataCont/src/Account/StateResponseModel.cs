using SELREBEX.Foundation.Member.DataContracts.Json;
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.Account
{
    /// <summary>
    /// Returns a single list of strings named for county, city and state entries.
    /// </summary>
    public class StateResponseModel : ResponseBaseModel
    {
        public IList<string> CountyCityStateList { get; set; }
    }
}
