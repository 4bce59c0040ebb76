/*
 * Wraps a sequence of authorization entries in the shared response base fields.
 */
using System.Collections.Generic;
using SELREBEX.Foundation.Member.DataContracts.Json;

namespace SELREBEX.Foundation.Member.DataContracts.Authorizations
{
    public class AuthorizationsListMuleResponseModel : ResponseBaseModel
    {
        public IEnumerable<AuthorizationsListEntryResponseModel> AuthorizationList { get; set; }
    }
}
