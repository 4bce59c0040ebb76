/*
 * A request that carries only a catalog type string.
 */
namespace SELREBEX.Foundation.Member.DataContracts.TCN.Request
{
    public class CatalogDataRequestModel
    {
        public string CatalogType { get; set; }
    }
}
