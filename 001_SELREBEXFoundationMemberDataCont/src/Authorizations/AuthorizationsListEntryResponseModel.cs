/*
 * Describes one authorization in a list: diagnosis code and text, status, number, place and type
 * of service, level, provider name, and member key.
 */
using System;

namespace SELREBEX.Foundation.Member.DataContracts.Authorizations
{
    public class AuthorizationsListEntryResponseModel
    {
        public string PrimaryDiagnosisCode { get; set; }
        public string PrimaryDiagnosisCodeDescription { get; set; }
        public string AuthorizationStatus { get; set; }
        public string AuthorizationNumber { get; set; }
        /// <summary>
        /// Nullable so an entry may carry no request date.
        /// </summary>
        public DateTime? RequestDate { get; set; }
        public string PlaceOfService { get; set; }
        public string ServiceType { get; set; }
        public string ServiceLevel { get; set; }
        public string MemeCk { get; set; }
        public string ServicingProviderName { get; set; }
    }
}
