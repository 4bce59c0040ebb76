/*
 * Derives display text for benefit coverage: a short name with a middle initial, a status label
 * and a date range in US English. Each derived value is recomputed from the stored properties on
 * every read.
 */
using System;

namespace Member.NativeApp.Models.RestModels
{
    public class BenefitCoverageInformation
    {
        /// <summary>
        /// Abbreviated month, two-digit day, four-digit year; paired with en-US so month names
        /// ignore the device locale.
        /// </summary>
        private string dateStringFormat = "MMM dd, yyyy";

        public string FirstName { get; set; }
        public string MidleName { get; set; }
        /// <summary>
        /// Keeps only the middle name's first character, e.g. "Quinn" adds " Q."; null or
        /// whitespace adds nothing.
        /// </summary>
        public string FullName { get => FirstName + (String.IsNullOrWhiteSpace(MidleName) ? string.Empty : " " + MidleName?.Substring(0, 1) + ".");}
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public bool IsCovered { get; set; }
        public string Suffix { get; set; }
        public bool IsPriorEligibilityUser { get; set; }
        /// <summary>
        /// Prior eligibility outranks IsCovered, so such users show "Enrolled" whatever IsCovered
        /// holds.
        /// </summary>
        public string StatusDescription
            => IsPriorEligibilityUser ? "Enrolled" : IsCovered ? "Covered" : "Not Covered";
        public string CoverageRange
        {
            get
            {
                // Prior-eligibility users get only a start date; others need both dates, and an
                // end date in the MaxValue year or over three years ahead shows "Present".
                if (IsPriorEligibilityUser)
                    return StartDate != null ? $"Starts: {StartDate.Value.ToString(dateStringFormat, new System.Globalization.CultureInfo("en-US"))}".ToString() : string.Empty;
                else
                    return StartDate != null && EndDate != null
                        ? $"Coverage: {StartDate.Value.ToString(dateStringFormat, new System.Globalization.CultureInfo("en-US"))} - {(EndDate.Value.Year != DateTime.MaxValue.Year && EndDate.Value <= DateTime.Now.AddYears(3) ? EndDate.Value.ToString(dateStringFormat, new System.Globalization.CultureInfo("en-US")) : "Present")}".ToString()
                        : string.Empty;
            }
        }

    }
}
