/*
 * Release window with virtual, overridable checks for whether now falls inside it.
 */
using System;

namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    public class ReleaseOfHealthInfoDetails
    {
        public string Type { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }

        public virtual bool IsEligible
        {
            get
            {
                // The start is inclusive and the end exclusive; a null bound makes the result
                // false.
                DateTime now = DateTime.Now;
                return now >= StartDate && now < EndDate;
            }
        }
        /// <summary>
        /// Type must also equal "RW" exactly, with a case-sensitive match.
        /// </summary>
        public virtual bool IsAddressAndPcpChangeEligible => IsEligible && Type == "RW";
    }
}
