/*
 * Adds a LoginStatus result to the shared response base for username checks.
 */
using SELREBEX.Foundation.Member.DataContracts.Json;

namespace SELREBEX.Foundation.Member.DataContracts.Account
{
    public class CheckUsernameResponseModel : ResponseBaseModel
    {
        public LoginStatus Status { get; set; }
    }
}
