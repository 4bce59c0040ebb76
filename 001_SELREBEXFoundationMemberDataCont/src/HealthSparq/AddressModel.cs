/*
 * Declares AddressModel, a HealthSparq data contract class with no members.
 */
namespace SELREBEX.Foundation.Member.DataContracts.HealthSparq
{
    public class AddressModel
    {
    }
}
