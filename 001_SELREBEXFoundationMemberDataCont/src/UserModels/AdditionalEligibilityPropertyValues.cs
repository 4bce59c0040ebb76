/*
 * Possible values for an extra eligibility property, from booleans to completion states.
 */
namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    public enum AdditionalEligibilityPropertyValues
    {
        True,
        False,
        NotAvailable,
        Incomplete,
        Completed,
        Other     
    }
}
