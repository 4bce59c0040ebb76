/*
 * A named group of key/value EligProperty entries; Properties is null until assigned.
 */
using System;
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    public class AdditionalEligibility
    {
        public String Name { get; set; }
        public List<EligProperty> Properties { get; set; }
    }
}
