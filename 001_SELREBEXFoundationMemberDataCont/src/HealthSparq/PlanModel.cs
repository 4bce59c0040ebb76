/*
 * InPlan and OutPlan are untyped object sequences, so deserialization keeps each element's raw
 * JSON shape.
 */
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.HealthSparq
{
    public class PlanModel
    {
        public IEnumerable<object> InPlan { get; set; }
        public IEnumerable<object> OutPlan { get; set; }
    }
}
