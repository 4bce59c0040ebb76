/*
 * Response carrying a sequence of BasicUserProfile objects on top of ResponseBaseModel; the
 * sequence is null until set.
 */
using SELREBEX.Foundation.Member.DataContracts.Json;
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    public class BasicUsersProfiles : ResponseBaseModel
    {
        public IEnumerable<BasicUserProfile> UserObjects { get; set; }
    }
}
