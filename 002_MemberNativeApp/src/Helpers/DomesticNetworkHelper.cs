/*
 * Flattens the network prefixes in a network data response into one list and checks whether every
 * given id appears in it.
 */
using System.Collections.Generic;
using System.Linq;
using SELREBEX.Foundation.Member.DataContracts.TCN.Response;

namespace Member.NativeApp.Helpers
{
    public class DomesticNetworkHelper
    {
        public static List<string> GetAllNetworksFromModel(NetworkDataResponseModel networkDataModel)
		{
			var allNetworks = new List<string>();
			foreach (var network in networkDataModel.NetworkData)
			{
				// A prefix that contains commas is split without trimming, so "A,B" gives "A" and
				// "B", but "A, B" gives "A" and " B".
				if (network.NetworkPrefix.Contains(","))
				{
					var splittedNetworks = network.NetworkPrefix.Split(',');
					allNetworks.AddRange(splittedNetworks);
				}
				else
				{
					allNetworks.Add(network.NetworkPrefix);
				}
			}

			return allNetworks;
		}

		public static bool CheckCombinationOfUserDomesticNetworks(NetworkDataResponseModel networkDataModel,
		                                                          List<string> ids)
		{
			int numberOfSelectedDomesticNetworks = 0;
			var allNetworks = GetAllNetworksFromModel(networkDataModel);
			foreach (var id in ids)
			{
				if (allNetworks.Where(prefix => prefix == id).Count() > 0)
				{
					numberOfSelectedDomesticNetworks++;
				}
			}

			// Each id found in the flattened list adds one to the count; an empty ids list gives 0
			// >= 0 and so returns true.
			return numberOfSelectedDomesticNetworks >= ids.Count;
		}
    }

   
}
