/*
 * Holds one tier's number, description, and 30-day and 90-day order values as strings.
 */
namespace Member.NativeApp.ViewModels.Benefits
{
    public class TierViewModel
    {
        public int Tier { get; set; }
        public string Order30DayValue { get; set; }
        public string Order90DayValue { get; set; }
        public string Description { get; set; }
    }
}
