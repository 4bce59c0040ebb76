/*
 * BaseModel response holding PCPMemberDetails entries; the list is null until set.
 */
using SELREBEX.Foundation.Member.DataContracts.Json;
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    public class PCPDetails : BaseModel
    {
        public List<PCPMemberDetails> Members { get; set; }
    }
}
