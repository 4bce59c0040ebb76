/*
 * Groups string constants for benefit liability: type keys, display texts, raw Y/N flags, network
 * codes and place-of-service keys. Code compares against or emits these exact strings, so changing
 * a value changes what every comparison against it matches.
 */
namespace SELREBEX.Foundation.Member.DataContracts.Benefits
{
    public static class LiabilityType {

        public const string SingleDeductible = "singleDed";
        public const string FamilyDeductible = "familyDed";
        public const string CostShare = "memberCostShare";
        public const string Colns = "coIns";
        public const string AggregatedCostShare = "aggregatedCostShare";
        public const string CoveredInFull = "coveredInFull";
    }

    public static class LiabilityValues
    {
        public const string SeeComments = "See Comments";
        public const string NotCovered = "Not Covered";
        public const string CoveredWithLimitations = "Covered With Limitations";
        public const string ForFree = "$0";
        public const string No = "No";
        public const string NotApplicable = "Not Applicable";
        public const string InvalidPOS = "Invalid Place of Service";
        public const string NotFound = "Not Found";
        public const string None = "None";
        /// <summary>
        /// Differs from NotFound by its underscore form; the two are separate values and do not
        /// compare equal.
        /// </summary>
        public const string NotFoundLabel = "Not_Found";
        public const string NA = "N/A";
    }

    public static class MuleValues
    {
        public const string Y = "Y";
        public const string N = "N";
        /// <summary>
        /// Same text as LiabilityValues.SeeComments, so this raw value equals that display text.
        /// </summary>
        public const string SeeComments = "See Comments";

        /// <summary>
        /// Upper-case code, unlike the display text in LiabilityValues.InvalidPOS.
        /// </summary>
        public const string InvalidPos = "INVALID_POS";
    }

    public static class NetworkType
    {
        public const string InNetwork = "INN";
        public const string OutOfNetwork = "OON";
    }

    public static class PlaceOfService
    {
        public const string OfficeBased = "officeBased";
        /// <summary>
        /// Keys differ in casing, officeBased versus InPatient, so ordinal comparisons must match
        /// each exactly.
        /// </summary>
        public const string InPatient = "InPatient";
        public const string OutPatient = "OutPatient";
    }
}
