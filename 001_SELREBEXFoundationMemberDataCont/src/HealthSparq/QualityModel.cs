/*
 * Quality data for a provider: recognitions and measures as plain string lists.
 */
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.HealthSparq
{
    public class QualityModel
    {
        public IEnumerable<string> Recognitions { get; set; }
        public IEnumerable<string> Measures { get; set; }
    }
}
