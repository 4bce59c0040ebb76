/*
 * Lists specialties, with the status code and user id inherited from ResponseBaseModel.
 */
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.HealthSparq
{
    public class SpecialtiesResponseModel : Json.ResponseBaseModel
    {
        public IEnumerable<SpecialtiesModel> Specialties { get; set; }
    }
}
