/*
 * Lists provider types, and inherits the status code, user id and JSON ToString from
 * ResponseBaseModel.
 */
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.HealthSparq
{
    public class ProviderTypesResponseModel : Json.ResponseBaseModel
    {
        public IEnumerable<ProviderTypeModel> ProviderTypes { get; set; }
    }
}
