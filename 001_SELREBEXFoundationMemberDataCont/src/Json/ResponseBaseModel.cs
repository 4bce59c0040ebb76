/*
 * Adds an HTTP status code and a user id to BaseModel's JSON ToString.
 */
using System.Net;

namespace SELREBEX.Foundation.Member.DataContracts.Json
{
    public class ResponseBaseModel : BaseModel
    {
        public HttpStatusCode StatusCode { get; set; }
        public string UserId { get; set; }
    }
}
