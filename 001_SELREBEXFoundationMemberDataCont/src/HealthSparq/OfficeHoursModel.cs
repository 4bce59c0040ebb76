/*
 * Weekly office hours as one TimeModel From/To pair per day, Monday through Sunday, plus an
 * extended-hours flag; days that are never set stay null.
 */
namespace SELREBEX.Foundation.Member.DataContracts.HealthSparq
{
    public class OfficeHoursModel
    {
        public bool ExtendedHours { get; set; }
        public TimeModel Monday { get; set; }
        public TimeModel Tuesday { get; set; }
        public TimeModel Wednesday { get; set; }
        public TimeModel Thursday { get; set; }
        public TimeModel Friday { get; set; }
        public TimeModel Saturday { get; set; }
        public TimeModel Sunday { get; set; }
    }
}
