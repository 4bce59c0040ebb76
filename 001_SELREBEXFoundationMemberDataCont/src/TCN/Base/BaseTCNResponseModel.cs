/*
 * Base for the TCN responses, adding a list of ExtendedError entries, each with a code,
 * description and detail. Error holds just an error code and serves as the claim-error type in the
 * cost-estimate models.
 */
using System.Collections.Generic;
using SELREBEX.Foundation.Member.DataContracts.Json;

namespace SELREBEX.Foundation.Member.DataContracts.TCN.Base
{
    public class BaseTCNResponseModel : ResponseBaseModel
    {
        public IEnumerable<ExtendedError> Errors { get; set; }
    }

    public class Error
    {
        public string ErrorCode { get; set; }
    }

    public class ExtendedError
    {
        public string Code { get; set; }
        public string Description { get; set; }
        public string DetailDescription { get; set; }
    }
}
