/*
 * Customer service contact details, all plain strings: days and hours of operation and several
 * phone and fax numbers, with no format rules.
 */
namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    public class CustSvcInfo
    {
        public string DaysOfOperation { get; set; }
        public string HoursOfOperation { get; set; }
        public string LocalPhoneNum { get; set; }
        public string TollFreePhoneNum { get; set; }
        public string FaxNumber { get; set; }
        public string TtyTdd { get; set; }
    }
}
