/*
 * Returns one benefit's identifier and its coverage entries for each place of service, on top of
 * the shared ResponseBaseModel.
 */
using SELREBEX.Foundation.Member.DataContracts.Json;
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.Benefits
{
  public class BenefitDetailsResponseModel : ResponseBaseModel
  {
    public string Id { get; set; }

    public IList<PlaceOfServiceResponseModel> PlacesOfServices { get; set; }
  }
}
