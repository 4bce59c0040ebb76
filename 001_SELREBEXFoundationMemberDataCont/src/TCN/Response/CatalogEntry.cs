/*
 * Serializable catalog row of string fields, grouped as two id, code and description triples plus
 * a sequence of preferred items.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SELREBEX.Foundation.Member.DataContracts.TCN.Response
{
    [Serializable()]
    public class CatalogEntry
    {
        public String Type { get; set; }
        public String Id1 { get; set; }
        public String Code1 { get; set; }
        public String Desc1 { get; set; }
        public String Id2 { get; set; }
        public String Code2 { get; set; }
        public String Desc2 { get; set; }
        /// <summary>
        /// Defaults to an empty sequence so readers can enumerate it without a null check, unless
        /// something later assigns null.
        /// </summary>
        public IEnumerable<String> PreferredItems { get; set; } = Enumerable.Empty<String>();
        public String ClaimOverride { get; set; }
    }
}
