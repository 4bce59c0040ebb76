namespace SELREBEX.Foundation.Member.DataContracts.TCN.Request
{
    /// <summary>
    /// Address to geocode; the service fills a blank PostalCode with the member's home ZIP.
    /// </summary>
    public class GeocodingRequestModel
    {
        public string Line1 { get; set; }
        public string Line2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
    }
}
