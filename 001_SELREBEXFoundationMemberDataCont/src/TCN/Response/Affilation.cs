/*
 * Serializable record of an affiliation's id, name and network as strings, with no behavior.
 */
using System;

namespace SELREBEX.Foundation.Member.DataContracts.TCN.Response
{
    [Serializable()]
    public class Affilation
    {
        public String Id { get; set; }
        public String Name { get; set; }
        public String Network { get; set; }
    }
}
