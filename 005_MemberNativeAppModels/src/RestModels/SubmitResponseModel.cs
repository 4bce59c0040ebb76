/*
 * Extends ResponseBaseModel with submission and attachment-failure flags plus untyped form data.
 */
using SELREBEX.Foundation.Member.DataContracts.Json;

namespace Member.NativeApp.Models.RestModels
{
    public class SubmitResponseModel : ResponseBaseModel
    {
        public bool IsAttachFailed { get; set; }
        public bool IsSubmitted { get; set; }
        public object FormData { get; set; }
    }
}
