using System;

namespace SELREBEX.Foundation.Member.DataContracts.TCN.Response
{
    [Serializable()]
    public class Alias
    {
        public String ConcattedTreatmentAliases { get; set; }
    }
}
