/*
 * Holds the patient age range and gender restriction that LocationModel attaches to its
 * new-patient flag.
 */
namespace SELREBEX.Foundation.Member.DataContracts.HealthSparq
{
    public class AcceptingNewPatientsDetailsModel
    {
        public int PatientAgeLower { get; set; }
        public int PatientAgeUpper { get; set; }
        public string PatientGenderRestriction { get; set; }
    }
}
