/*
 * Plain pair of strings, an id and a title, for one benefit.
 */
using System;

namespace SELREBEX.Feature.Member.Benefits.Areas.Member.Models
{
    public class BenefitResponseModel
    {
        public String Id { get; set; }
        public String Title { get; set; }
    }
}
