/*
 * Home, work and cell numbers as free-form strings with no format checks.
 */
using SELREBEX.Foundation.Member.DataContracts.Attributes;

namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    public class Phone
    {
        public string Home { get; set; }
        public string Work { get; set; }
        public string Cell { get; set; }
    }
}
