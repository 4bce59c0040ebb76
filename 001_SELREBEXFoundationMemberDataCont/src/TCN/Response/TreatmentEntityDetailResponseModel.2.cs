using System.Collections.Generic;
using SELREBEX.Foundation.Member.DataContracts.Json;

namespace SELREBEX.Foundation.Member.DataContracts.TCN.Response
{
    /// <summary>
    /// TotalRecords can exceed the entities returned in one page.
    /// </summary>
    public class TreatmentEntityDetailResponseModel : ResponseBaseModel
    {
        public int TotalRecords { get; set; }
        public IEnumerable<Entity> Entities { get; set; }
    }
}
