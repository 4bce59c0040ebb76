/*
 * Eligibility record for a product category, with a computed check for an effective date that is
 * still ahead.
 */
using SELREBEX.Foundation.Member.DataContracts.Attributes;
using System;

namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    public class Eligibility
    {
        public string ProductId { get; set; }
        public string Cat { get; set; }
        [ExcludeFromUserProfile]
        public DateTime? EffDt { get; set; }
        [ExcludeFromUserProfile]
        public DateTime? AccumEffDt { get; set; }
        [ExcludeFromUserProfile]
        public DateTime? TermDt { get; set; }
        [ExcludeFromUserProfile]
        public bool EligInd { get; set; }
        public string EligibilityReason { get; set; }
        /// <summary>
        /// True only if EligInd is set and EffDt is after the current Eastern Standard Time
        /// wall-clock time; a null EffDt compares false.
        /// </summary>
        public bool IsPriorToEligibility => EligInd && EffDt > TimeZoneInfo.ConvertTimeFromUtc(DateTime.Now.ToUniversalTime(), TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time"));

    }
}
