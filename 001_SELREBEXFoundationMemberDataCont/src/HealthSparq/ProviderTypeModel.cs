/*
 * A named, coded provider type with TypeModel subtypes, each a code and name.
 */
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.HealthSparq
{
    public class ProviderTypeModel
    {
        public string Name { get; set; }
        public string Code { get; set; }
        public IEnumerable<TypeModel> SubTypes { get; set; }
    }
}
