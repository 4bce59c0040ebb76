/*
 * Overall IsValid flag plus per-member SSNMember entries, null until set.
 */
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    public class SSN
    {
        public bool IsValid { get; set; }
        public IEnumerable<SSNMember> Members { get; set; }
    }
}
