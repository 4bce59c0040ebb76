/*
 * One key/value string pair inside an AdditionalEligibility group.
 */
using System;

namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    public class EligProperty
    {
        public String Key { get; set; }
        public String Val { get; set; }
    }
}
