/*
 * Keeps six dental category names as constants for matching benefit catalog categories by text. A
 * value matches only if its spelling, spacing and capitals agree with the catalog's text.
 */
namespace Member.NativeApp.Constants
{
    /// <summary>
    /// Benefit catalog categories that hold dental benefits.
    /// </summary>
    public static class DentalBenefitsCategoryConstants
    {
        public const string Dental = "Dental";
        public const string PreventiveDental = "Preventive Dental";
        public const string SpecialtyDental = "Specialty Dental";
        public const string PediatricDental = "Pediatric Dental";
        public const string DentalMedical = "Dental Medical";
        public const string DentalServices = "Dental Services";
    }
}
