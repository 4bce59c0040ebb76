/*
 * Adds a CatalogEntry sequence to ResponseBaseModel's members; unlike CatalogEntry.PreferredItems,
 * this sequence has no default and is null until assigned.
 */
using SELREBEX.Foundation.Member.DataContracts.Json;
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.TCN.Response
{
    public class CatalogDataResponseModel : ResponseBaseModel
    {
        /// <summary>
        /// Catalog Data
        /// </summary>
        public IEnumerable<CatalogEntry> CatalogData { get; set; }
    }
}
