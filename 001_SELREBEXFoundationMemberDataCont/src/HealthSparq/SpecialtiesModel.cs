/*
 * A specialty as a name and code pair.
 */
namespace SELREBEX.Foundation.Member.DataContracts.HealthSparq
{
    public class SpecialtiesModel
    {
        public string Name { get; set; }
        public string Code { get; set; }
    }
}
