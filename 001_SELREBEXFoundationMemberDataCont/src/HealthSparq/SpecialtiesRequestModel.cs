/*
 * Specialty lookup parameters: location text, radius, plan id and sort order.
 */
namespace SELREBEX.Foundation.Member.DataContracts.HealthSparq
{
    public class SpecialtiesRequestModel
    {
        public string Location { get; set; }
        public int Radius { get; set; }
        public string PlanId { get; set; }
        public SortType Sort { get; set; }
    }
}
