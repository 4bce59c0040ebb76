/*
 * Search request parameters: language, plan, location text, search terms, category, radius, sort
 * order, and paging by results per page and page number.
 */
using Newtonsoft.Json;

namespace SELREBEX.Foundation.Member.DataContracts.HealthSparq
{
    public class SearchRequestModel
    {
        public string Language { get; set; }
        public string PlanId { get; set; }
        public string Location { get; set; }
        public string[] SearchText { get; set; }
        public int Category { get; set; }
        public int Radius { get; set; }
        public SortType Sort { get; set; }
        public int ResultPerPage { get; set; }
        public int PageNumber { get; set; }
    }
}
