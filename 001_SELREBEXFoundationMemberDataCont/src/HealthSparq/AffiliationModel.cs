/*
 * Pairs two PlanModel values: admitting privileges and work location.
 */
namespace SELREBEX.Foundation.Member.DataContracts.HealthSparq
{
    public class AffiliationModel
    {
        public PlanModel AdmittingPrivileges { get; set; }
        public PlanModel WorkLocation { get; set; }
    }
}
