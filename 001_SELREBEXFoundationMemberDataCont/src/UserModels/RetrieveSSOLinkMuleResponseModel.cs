/*
 * One SSO link entry of four unchecked strings; MemberUser and MemberUserProfile both hold
 * collections of these.
 */
using System;

namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    public class RetrieveSSOLinkMuleResponseModel
    {
        public string Uri { get; set; }
        public string Name { get; set; }
        public string Id { get; set; }
        public string Description { get; set; }
    }
}
