/*
 * Carries a name and a type to search TCN entities by.
 */
namespace SELREBEX.Foundation.Member.DataContracts.TCN.Request
{
    public class EntitySearchBy
    {
        public string Name { get; set; }
        public string Type { get; set; }
    }
}
