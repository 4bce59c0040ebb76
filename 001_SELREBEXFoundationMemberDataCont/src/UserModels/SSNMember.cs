/*
 * Member key strings and name parts, with Privacy and IsValid flags that default to false.
 */
using System;

namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    public class SSNMember
    {
        public String MemeCk { get; set; }
        public String SbsId { get; set; }
        public String SbsSuffix { get; set; }
        public bool Privacy { get; set; }
        public bool IsValid { get; set; }
        public String FirstName { get; set; }
        public String MiddleInitial { get; set; }
    }
}
