/*
 * Links a MemeCk key string to an IsPCPProvided flag that defaults to false.
 */
using SELREBEX.Foundation.Member.DataContracts.Json;

namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    public class PCPMemberDetails
    {
        public string MemeCk { get; set; }
        public bool IsPCPProvided { get; set; }
    }
}
