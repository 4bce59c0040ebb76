/*
 * Describes one provider location: contact numbers, new-patient acceptance with its details,
 * address, weekly office hours, distance, estimate, specialties, and a set of flag and text
 * attributes. SearchResultModel and ProviderModel both carry it, and ProviderModel holds it both
 * as a single Location and as a list.
 */
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.HealthSparq
{
    public class LocationModel
    {
        public long Id { get; set; }
        public string OfficePhoneNumber { get; set; }
        public string FaxPhoneNumber { get; set; }
        /// <summary>
        /// This is a plain flag; the age and gender limits sit in AcceptingNewPatientsDetails,
        /// which stays null until something sets it.
        /// </summary>
        public bool AcceptingNewPatients { get; set; }
        public AcceptingNewPatientsDetailsModel AcceptingNewPatientsDetails { get; set; }
        public bool HandicapAccessible { get; set; }
        public bool PrimaryCarePhysician { get; set; }
        public bool Quality { get; set; }
        public AddressModel Address { get; set; }
        public OfficeHoursModel OfficeHours { get; set; }
        /// <summary>
        /// Both are single-precision values, and this type fixes no unit for them.
        /// </summary>
        public float Distance { get; set; }
        public float Estimate { get; set; }
        public string PracticeName { get; set; }
        public string ClientLocationId { get; set; }
        public ValueBasedProgramsModel ValueBasedPrograms { get; set; }
        public bool ShowPreventivePlus { get; set; }
        public bool ShowNonBluePreventivePlus { get; set; }
        public IEnumerable<string> Specialties { get; set; }
        public bool BdcCertified { get; set; }
        public bool BdcpCertified { get; set; }
        public bool BdtcCertified { get; set; }
        public bool BdtcpCertified { get; set; }
        public string NetworkTiers { get; set; }
        public string NetworkContractedType { get; set; }
        public string DesignatedSites { get; set; }
    }
}
