/*
 * Two key strings and an optional birth date for one HSA member.
 */
using System;

namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    public class HSAMember
    {
        public String MemeCk { get; set; }
        public String GrGrCk { get; set; }
        public DateTime? Dob { get; set; }
    }
}
