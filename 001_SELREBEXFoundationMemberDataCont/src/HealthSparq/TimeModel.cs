/*
 * One day's hours as From and To integers; this type fixes no format for them.
 */
namespace SELREBEX.Foundation.Member.DataContracts.HealthSparq
{
    public class TimeModel
    {
        public int From { get; set; }
        public int To { get; set; }
    }
}
