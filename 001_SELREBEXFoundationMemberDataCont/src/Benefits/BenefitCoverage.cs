/*
 * Lists benefit coverage outcomes: not covered, covered, covered with limits, or NA.
 */
namespace SELREBEX.Foundation.Member.DataContracts.Benefits
{
    public enum BenefitCoverage
    {
        NotCovered,
        Covered,
        CoveredWithLimitations,
        NA
    }

}
