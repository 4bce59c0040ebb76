/*
 * Wraps the treatment-cost endpoints. Each public method builds a request from a UrlConstants.Tcn
 * path and an optional payload, sends it through the REST client resolved from the app container,
 * and returns the deserialized response model. A failure in any method calls Debugger.Break, logs
 * the stack trace through ErrorHandlerService and is rethrown to the caller. Domestic network
 * lookups are also kept in Akavache's in-memory cache per sbsbCk for an hour. Geocoding fills a
 * missing postal code from the current user's home address.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Reactive.Linq;
using System.Threading.Tasks;

using Akavache;

using Autofac;

using SELREBEX.Foundation.Member.DataContracts.Account;
using SELREBEX.Foundation.Member.DataContracts.TCN.Request;
using SELREBEX.Foundation.Member.DataContracts.TCN.Response;

using Member.NativeApp.Constants;
using Member.NativeApp.Helpers;
using Member.NativeApp.RestClient;

namespace Member.NativeApp.Services.TreatmentCost
{
    public class TreatmentCostService : ITreatmentCostService
    {
        private readonly IRestClient client;
        
        public TreatmentCostService()
        {
            // Resolving from App.Container here means the container must be built before this
            // service is constructed.
            this.client = App.Container.Resolve<IRestClient>();
        }

        /// <summary>
        /// Get treatment summary by status
        /// </summary>
        /// <returns>GetTreatmentSummaryByStatusResponseModel model</returns>
        public async Task<GetTreatmentSummaryByStatusResponseModel> GetTreatmentSummaryByStatusResponseModelAsync()
        {
            try
            {               
                var path = UrlConstants.Tcn.GetTreatmentSummaryByStatus;
                // ConfigureAwait(false) means any code added after this await would not resume on
                // the caller's synchronization context.
                return await client.GetAsync<GetTreatmentSummaryByStatusResponseModel>(path).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Debugger.Break();
                ErrorHandlerService.ShowExceptionStackTrace(ex);
                ex.Rethrow();
                throw;
            }            
        }

        /// <summary>
        /// Get cost estimates
        /// </summary>
        /// <param name="request">Request parameters</param>
        /// <returns>Task with Cost Estimates list</returns>
        public async Task<GetCostEstimatesResponseModel> GetCostEstimatesAsync(GetCostEstimatesRequestModel request)
        {
            try
            {                
                var path = UrlConstants.Tcn.GetCostEstimates;
                return await client.PostAsync<GetCostEstimatesResponseModel>(path, request).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Debugger.Break();
                ErrorHandlerService.ShowExceptionStackTrace(ex);
                ex.Rethrow();
                throw;
            }            
        }


        /// <summary>
        /// Get addresses
        /// </summary>
        /// <returns>Task</returns>
        public async Task<RetriveAddressInfoResponseModel> GetAddressesAsync()
        {
            try
            {
                var path = UrlConstants.Tcn.RetriveAddresses;
                // This POST passes null as its payload, so the request carries no caller data.
                return await client.PostAsync<RetriveAddressInfoResponseModel>(path, null).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Debugger.Break();
                ErrorHandlerService.ShowExceptionStackTrace(ex);
                ex.Rethrow();
                throw;
            }            
        }

        public async Task<TreatmentEntityDetailResponseModel> GetTreatmentsDetailsAsync(TreatmentEntityDetailRequestModel sendData)
        {
            try
            {
                var path = UrlConstants.Tcn.TreatmentEntityDetail;
                return await client.PostAsync<TreatmentEntityDetailResponseModel>(path, sendData).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Debugger.Break();
                ErrorHandlerService.ShowExceptionStackTrace(ex);
                ex.Rethrow();
                throw;
            }
        }



        /// <summary>
        /// Get request made to TCN Service 
        /// </summary>
        /// <param name="sbsbCk">Sbsb CK</param>
        /// <param name="useCache">UseCache</param>
        /// <returns>Network Data model</returns>
        public async Task<NetworkDataResponseModel> GetDomesticNetworksAsync(string sbsbCk, bool useCache = false)
        {
            try
            {
                var path = UrlConstants.Tcn.GetDomesticNetworks;
                // The key is built per sbsbCk, so each member's networks are cached separately; a
                // null sbsbCk gives the bare prefix as key.
                var key = "domesticNetworksFor" + sbsbCk;
                // A missing or expired key makes GetObject fail, and Catch turns that error into
                // null. The cache is read even when useCache is false, in which case the value is
                // simply ignored.
                var cacheResponse = await Akavache.BlobCache.InMemory.GetObject<NetworkDataResponseModel>(key).Catch(Observable.Return<NetworkDataResponseModel>(null));

                // For example, useCache true with an entry stored less than an hour ago skips the
                // network call. useCache false always posts and refreshes the entry.
                if (useCache && cacheResponse != null)
                {
                    return cacheResponse;
                }

                NetworkDataResponseModel response;
                // The request always sends an empty pcpNetValCode and a fixed plnFinCode, so only
                // sbsbCk varies between calls.
                var data = new { sbsbck = sbsbCk, pcpNetValCode = string.Empty, plnFinCode = "D" };
                response = await this.client.PostAsync<NetworkDataResponseModel>(path, data);
                // Only an OK response is cached, so an error reply is returned once but never
                // served from the cache later.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // The entry expires one hour after insertion and lives only in memory, so it
                    // is lost when the process ends.
                    await Akavache.BlobCache.InMemory.InsertObject(key, response, TimeSpan.FromHours(1));
                }

                return response;
            }
            catch (Exception ex)
            {
                Debugger.Break();
                ErrorHandlerService.ShowExceptionStackTrace(ex);
                ex.Rethrow();
                throw;
            }            
        }

        /// <summary>
        /// Get Catalog Data
        /// </summary>
        /// <returns>Catalog Domain Object</returns>
        public async Task<CatalogDataResponseModel> GetCatalogDataAsync()
        {
            try
            {               
                var path = UrlConstants.Tcn.GetCatalogData;
                // The catalog type is fixed to "All", and there is no parameter to ask for a
                // narrower catalog.
                var catalogType = "All";
                var requestData = new CatalogDataRequestModel { CatalogType = catalogType };
                return await client.PostAsync<CatalogDataResponseModel>(path, requestData);
            }
            catch (Exception ex)
            {
                Debugger.Break();
                ErrorHandlerService.ShowExceptionStackTrace(ex);
                ex.Rethrow();
                throw;
            }            
        }

        /// <summary>
        /// Get Reference By Zip Code
        /// </summary>
        /// <returns>StateResponseModel</returns>
        public async Task<StateResponseModel> GetReferenceByZipCode(string zipCode)
        {
            try
            {                
                var path = UrlConstants.Tcn.GetReferenceByZipCode;
                // The zip code is sent as ReferenceRecord without validation, so a null or empty
                // value goes to the server as is.
                var data = new { ReferenceRecord = zipCode };
                var response = await client.PostAsync<StateResponseModel>(path, data);
                return response;
            }
            catch (Exception ex)
            {
                Debugger.Break();
                ErrorHandlerService.ShowExceptionStackTrace(ex);
                ex.Rethrow();
                throw;
            }            
        }

        /// <summary>
        /// Get Geocoding By Zip Code
        /// </summary>
        /// <returns>GeocodingResponseModel</returns>
        public async Task<GeocodingResponseModel> GetGeocodingByZipAsync(GeocodingRequestModel requestModel)
        {
            try
            {

                var path = UrlConstants.Tcn.Geocoding;
                // The user's home address is read before it is known to be needed, so a missing
                // current user or profile fails here even when a postal code was supplied.
                var userAddress = UserProvider.Current.ExtendedProfile.CoreEligibility.HomeAddress;
                // These assignments change the caller's request model in place, turning null parts
                // into empty strings.
                requestModel.Line1 = requestModel.Line1 ?? string.Empty;
                requestModel.Line2 = requestModel.Line2 ?? string.Empty;
                requestModel.City = requestModel.City ?? string.Empty;
                requestModel.State = requestModel.State ?? string.Empty;
                // A blank or whitespace postal code is replaced with the user's zip. For example,
                // "  " becomes userAddress.Zip, while "12345" is kept.
                requestModel.PostalCode = string.IsNullOrWhiteSpace(requestModel.PostalCode) ? userAddress.Zip : requestModel.PostalCode;
                // Only the postal code is sent. Line1, Line2, City, State and Country always go
                // out as empty strings, whatever the request model holds.
                var addressData = new
                {
                    Line1 = string.Empty,
                    Line2 = string.Empty,
                    City = string.Empty,
                    State = string.Empty,
                    PostalCode = string.IsNullOrWhiteSpace(requestModel.PostalCode) ? userAddress.Zip : requestModel.PostalCode,
                    Country = string.Empty
                };

                // The reply is returned as the client deserialized it; no status check or caching
                // happens here.
                var response = await client.PostAsync<GeocodingResponseModel>(path, addressData).ConfigureAwait(false);
                return response;
            }
            catch (Exception ex)
            {
                Debugger.Break();
                ErrorHandlerService.ShowExceptionStackTrace(ex);
                ex.Rethrow();
                throw;
            }
        }
    }
}
