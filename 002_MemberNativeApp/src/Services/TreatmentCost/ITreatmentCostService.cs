namespace Member.NativeApp.Services.TreatmentCost
{
    using System.Threading.Tasks;
    using SELREBEX.Foundation.Member.DataContracts.Account;
    using SELREBEX.Foundation.Member.DataContracts.TCN.Request;
    using SELREBEX.Foundation.Member.DataContracts.TCN.Response;

    /// <summary>
    /// Treatment cost service.
    /// </summary>
    public interface ITreatmentCostService
    {
        /// <summary>
        /// Gets the treatments details async.
        /// </summary>
        /// <returns>The treatments details async.</returns>
        /// <param name="sendData">Send data.</param>
        Task<TreatmentEntityDetailResponseModel> GetTreatmentsDetailsAsync(TreatmentEntityDetailRequestModel sendData);

        /// <summary>
        /// Gets the cost estimates async.
        /// </summary>
        /// <returns>The cost estimates async.</returns>
        /// <param name="request">Request.</param>
        Task<GetCostEstimatesResponseModel> GetCostEstimatesAsync(GetCostEstimatesRequestModel request);

        /// <summary>
        /// Retrieves the domestic networks.
        /// </summary>
        /// <returns>The domestic networks.</returns>
        Task<NetworkDataResponseModel> GetDomesticNetworksAsync(string sbsbCk, bool useCache = false);

        /// <summary>
        /// Retrieves procedure list.
        /// </summary>
        /// <returns>The procedure list.</returns>
        Task<CatalogDataResponseModel> GetCatalogDataAsync();

        /// <summary>
        /// Gets the status of the treatment async.
        /// </summary>
        /// <returns>The treatment async.</returns>
        Task<GetTreatmentSummaryByStatusResponseModel> GetTreatmentSummaryByStatusResponseModelAsync();

        /// <summary>
        /// Returns address location data with a state.
        /// </summary>
        /// <returns>The reference by zip code.</returns>
        /// <param name="zipCode">Zip code.</param>
        Task<StateResponseModel> GetReferenceByZipCode(string zipCode);

        /// <summary>
        /// Returns address location data with location metatdata.
        /// </summary>
        /// <returns>The geocoding by zip async.</returns>
        Task<GeocodingResponseModel> GetGeocodingByZipAsync(GeocodingRequestModel requestModel);

        /// <summary>
        /// Get a list of addresses.
        /// </summary>
        /// <returns>The addresses async.</returns>
        Task<RetriveAddressInfoResponseModel> GetAddressesAsync();
    }
}
