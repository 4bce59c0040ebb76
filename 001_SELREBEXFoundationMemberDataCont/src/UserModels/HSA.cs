/*
 * Availability and ShowHIPAA flags with the list of HSAMember entries; both flags default to
 * false.
 */
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    public class HSA
    {
        public bool IsAvailable { get; set; }
        public bool ShowHIPAA { get; set; }
        public List<HSAMember> Members { get; set; }
    }
}
