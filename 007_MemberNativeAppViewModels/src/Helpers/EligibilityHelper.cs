namespace Member.NativeApp.ViewModels.Helpers
{
    using System;

    using SELREBEX.Foundation.Member.DataContracts;
    using SELREBEX.Foundation.Member.DataContracts.UserModels;

    /// <summary>
    /// Eligibility Helper.
    /// </summary>
    public static class EligibilityHelper
    {
        /// <summary>
        /// Return helper for eligibility availability
        /// </summary>
        /// <param name="productEligibility">Product eligibility.</param>
        /// <param name="isPriorToEligibility">If set to <c>true</c> is prior to eligibility.</param>
        /// <returns><c>true</c>, if available was ised, <c>false</c> otherwise.</returns>
        public static bool IsAvailable(Eligibility productEligibility, bool isPriorToEligibility = false)
        {
            // A null eligibility counts as not available, before any time zone lookup happens.
            if(productEligibility == null)
            {
                return false;
            }

            try
            {
                // Dates are checked against Eastern time. The time zone ID uses the Windows name,
                // so a platform without that ID throws TimeZoneNotFoundException.
                var currentLocalTime = TimeZoneInfo.ConvertTimeFromUtc(DateTime.Now.ToUniversalTime(), TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time"));

                return IsEligibilityActive(productEligibility, currentLocalTime, isPriorToEligibility);
            }
            catch (TimeZoneNotFoundException)
            {
                // The fallback compares against the UTC date, which can be a day off from Eastern
                // near midnight.
                return IsEligibilityActive(productEligibility, DateTime.Now.ToUniversalTime(), isPriorToEligibility);
            }
        }

        /// <summary>
        /// Checks if the eligibility is active
        /// </summary>
        /// <param name="productEligibility">Product eligibility.</param>
        /// <param name="date">Local time.</param>
        /// <param name="isPriorToEligibility">If set to <c>true</c> is staying with application.</param>
        /// <returns><c>true</c> if the eligibility is active, <c>false</c> otherwise.</returns>
        public static bool IsEligibilityActive(Eligibility productEligibility, DateTime date, bool isPriorToEligibility)
        {
            // A missing start or end date counts as unbounded on that side. Only the calendar date
            // is compared, so the end date counts as active for the whole day.
            var isEffectiveDateValid = !productEligibility.EffDt.HasValue || productEligibility.EffDt.Value.Date <= date.Date;
            var isTermDateValid = !productEligibility.TermDt.HasValue || productEligibility.TermDt.Value.Date >= date.Date;

            // With isPriorToEligibility, only the end date matters; EligInd and the start date are
            // ignored, so a future product still counts as available.
            return isPriorToEligibility ? isTermDateValid : productEligibility.EligInd && isEffectiveDateValid && isTermDateValid;
        }
    }
}
