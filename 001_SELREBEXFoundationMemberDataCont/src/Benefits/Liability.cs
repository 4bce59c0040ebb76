/*
 * An identifier and value pair that PlaceOfServiceResponseModel looks up by its Id.
 */
namespace SELREBEX.Foundation.Member.DataContracts.Benefits
{
  public class Liability
  {
    public string Id { get; set; }

    public string Value { get; set; }
  }
}
