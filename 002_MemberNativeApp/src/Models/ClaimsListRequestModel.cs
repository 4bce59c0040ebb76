using System;
using System.Collections.Generic;

namespace Member.NativeApp.Models.RestModels
{
    /// <summary>
    /// Body of the claim list and tier information requests: the period and the members asked for.
    /// </summary>
    public class ClaimsListRequestModel
    {
        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public IEnumerable<string> MemeCks { get; set; }
    }
}
