/*
 * Sort orders: default, alphabetical, or by frequency.
 */
namespace SELREBEX.Foundation.Member.DataContracts.HealthSparq
{
    public enum SortType
    {
        DEFAULT,
        ALPHABETICAL,
        FREQUENCY
    }
}
