/*
 * Bundles the SSN, TobaccoFree and HSA models with a sequence of HdirCatalogTypeFormModel entries;
 * each is null until set.
 */
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    public class Forms
    {
        public IEnumerable<HdirCatalogTypeFormModel> HDIRCatalogTypes { get; set; }
        public SSN SSN { get; set; }
        public TobaccoFree TobaccoFree { get; set; }
        public HSA HSA { get; set; }
    }
}
