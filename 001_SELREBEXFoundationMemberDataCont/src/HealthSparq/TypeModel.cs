/*
 * A provider subtype as a code and name pair.
 */
namespace SELREBEX.Foundation.Member.DataContracts.HealthSparq
{
    public class TypeModel
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
