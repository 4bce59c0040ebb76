/*
 * Carries one latitude and longitude pair, plus the inherited status code and user id.
 */
namespace SELREBEX.Foundation.Member.DataContracts.TCN.Response
{
    public class GeocodingResponseModel : Json.ResponseBaseModel
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
