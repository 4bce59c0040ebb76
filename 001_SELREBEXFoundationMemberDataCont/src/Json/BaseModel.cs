/*
 * Root of the response models. ToString renders the runtime object as JSON, lets
 * SecurityPropertySerializeContractResolver decide the contract, and builds fresh settings on
 * every call.
 */
using Newtonsoft.Json;

namespace SELREBEX.Foundation.Member.DataContracts.Json
{
    public class BaseModel
    {
        public override string ToString()
        {
            return JsonConvert.SerializeObject(
                this,
                new JsonSerializerSettings()
                {
                    ContractResolver = SecurityPropertySerializeContractResolver.Instance
                });
        }
    }
}
