/*
 * Pairs an integer catalog id with a type name; CatalogId defaults to 0.
 */
namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    public class HdirCatalogTypeFormModel
    {
        public int CatalogId { get; set; }
        public string TypeName { get; set; }
    }
}
