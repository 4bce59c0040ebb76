/*
 * Search response: a promotion, a result list, metadata and error strings, on top of the status
 * code and user id from ResponseBaseModel.
 */
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.HealthSparq
{
    public class SearchResponseModel : Json.ResponseBaseModel
    {
        public PromotionModel Promotion { get; set; }
        public IEnumerable<SearchResultModel> Results { get; set; }
        public MetadataModel Meta { get; set; }
        public IEnumerable<string> Errors { get; set; }
    }
}
