/*
 * Runs the average-cost results screen for one treatment. It loads the member's domestic networks,
 * catalog data and addresses from the treatment cost service, builds the filter lists, fetches a
 * regional cost estimate, and then loads provider and facility results ten per page. The
 * constructor starts GetAllData on a background task. Network and catalog responses are kept in
 * fields, so later runs fetch only the addresses, the estimate and the first page again. Order
 * matters: the address response must be stored before the estimate reads it, and the estimate must
 * exist before AddItems copies it into each result. Applying filters hands back a new filter model
 * and runs GetAllData again, keeping the chosen address.
 */
using System;
using Member.NativeApp.ViewModels.General;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Autofac;
using Member.NativeApp.Content;
using Member.NativeApp.Helpers;
using Member.NativeApp.Models;
using Member.NativeApp.Services;
using Member.NativeApp.Services.TreatmentCost;
using Member.NativeApp.Views;
using Member.NativeApp.Views.Tooltips;
using SELREBEX.Foundation.Member.DataContracts.Account;
using SELREBEX.Foundation.Member.DataContracts.TCN.Request;
using SELREBEX.Foundation.Member.DataContracts.TCN.Response;
using Plugin.Connectivity;
using Xamarin.Forms;
using CanonicalMemberViewModel = Member.NativeApp.ViewModels.MemberViewModel;
using Location = SELREBEX.Foundation.Member.DataContracts.TCN.Request.Location;

namespace Member.NativeApp.ViewModels.TreatmentCost
{
    public class TreatmentCostResultsViewModel : BaseViewModel
    {
        SummaryViewModel treatment;
        string notificationMessage;
        bool notificationMessageIsVisible;
        /// <summary>
        /// The current page, counted from 1. LoadPageAsync uses it to compute the pagination
        /// window, and the error handlers use it to choose between the first-load tooltip and the
        /// extra-loading tooltip.
        /// </summary>
        int pageNumber = 1;
        /// <summary>
        /// This one collection instance is reused across pages: AddItems clears and refills it
        /// instead of replacing it, then assigns it back to the page's results list.
        /// </summary>
        ObservableCollection<TreatmentEntityViewModel> foundResults = new ObservableCollection<TreatmentEntityViewModel>();
        readonly ITreatmentCostService treatmentCostService;
        /// <summary>
        /// Page size used both for the pagination window in LoadPageAsync and for the page count in
        /// LoadFirstPageAsync.
        /// </summary>
        readonly int itemsCountPerPage = 10;
        /// <summary>
        /// Current filter state. The constructor builds it, ApplyFiltersAsync replaces it with the
        /// model returned by the filters page, and only a clone of it is handed to that page.
        /// </summary>
        AverageFiltersModel filterData;
        int pageCount;
        /// <summary>
        /// Unformatted out-of-pocket estimate, kept as a number so AddItems can hand it to each
        /// result item. TotalOutOfPocketAmount holds only its currency text.
        /// </summary>
        decimal? totalOutOfPocketAmountOriginal;
        /// <summary>
        /// Cached service responses. The catalog and network responses are fetched only while null,
        /// so a failed fetch (which yields null) is retried on the next GetAllData run. The address
        /// response is refreshed on every run.
        /// </summary>
        CatalogDataResponseModel catalogDataResponseModel;
        NetworkDataResponseModel networkDataResponseModel;
        RetriveAddressInfoResponseModel addressInfoResponseModel;
        /// <summary>
        /// The page itself, used to drive its pager control, scroll position and results list
        /// directly. Every use checks the chain of references for null first.
        /// </summary>
        TreatmentCostResultsPage treatmentCostResultsPage;

        /// <summary>
        /// Catalog row types used both when building the specialty filter lists and when mapping
        /// each result's specialty codes to display names.
        /// </summary>
        private const string ProviderSpecialtyCatalogType = "PROVIDER_SPECIALITY";
        private const string FacilitySpecialtyCatalogType = "FACILITY_SPECIALITY";

        public SummaryViewModel Treatment
        {
            get => treatment;
            // The setter also raises TreatmentName, because that property is computed from
            // Treatment and has no change notification of its own.
            set
            {
                if(Equals(treatment, value))
                {
                    return;
                }
                treatment = value;
                OnPropertyChanged(nameof(TreatmentName));
                OnPropertyChanged(nameof(Treatment));
            }
        }

        public string NotificationMessage
        {
            get => notificationMessage;
            set
            {
                if (string.Equals(notificationMessage, value, StringComparison.Ordinal))
                {
                    return;
                }

                notificationMessage = value;
                OnPropertyChanged(nameof(NotificationMessage));
            }
        }

        public bool NotificationMessageIsVisible
        {
            get => notificationMessageIsVisible;
            set 
            {
                if (notificationMessageIsVisible == value)
                {
                    return;
                }
                notificationMessageIsVisible = value;
                OnPropertyChanged(nameof(NotificationMessageIsVisible));
            }
        }

        bool isFiltersApplied;
        bool isSearchResultsLoading;
        bool isAverageCostLoading;
        bool isEmptyResults;
        string totalRecords;
        string totalChargeAmount;
        string totalOutOfPocketAmount;
        string address;
        string matchedDomesticNetworksText;
        bool matchedDomesticNetworksTextVisibility;

        /// <summary>
        /// Stores the service and page, builds the initial filter model, and starts the first data
        /// load without awaiting it. The constructor therefore returns before any data arrives.
        /// </summary>
        public TreatmentCostResultsViewModel(SummaryViewModel treatmentVM, MemberViewModel memberVM, TreatmentCostResultsPage tcnResultsPage)
        {
            try
            {
                treatmentCostService = App.Container.Resolve<ITreatmentCostService>();
                treatmentCostResultsPage = tcnResultsPage;
                Treatment = treatmentVM;

                // TargetDistanceInMiles of -1 marks "no distance chosen"; LoadPageAsync sends 25
                // in its place.
                filterData = new AverageFiltersModel
                {
                    TreatmentId = Treatment.Id,
                    MemeCk = memberVM.MemeCk,
                    TargetDistanceInMiles = -1
                };

                // Fire-and-forget load. GetAllData catches its own exceptions, so failures surface
                // through the error handler rather than back here.
                Task.Run(async () =>
                {
                    // Passing true makes the cost estimate take the address from the member's
                    // mailing address rather than from filterData.
                    await GetAllData(true);
                });

                // This success event is logged as soon as the load has been started, whatever the
                // load later returns.
                AnalyticProvider.Current.LogEvent("medical_cost_estimate_average_cost", "result", "success");
            }
            catch (Exception x)
            {
                ErrorHandlerService.ShowExceptionStackTrace(x);
            }
        }

        public bool IsFiltersApplied
        {
            get => isFiltersApplied;
            private set
            {
                if (isFiltersApplied == value)
                {
                    return;
                }
                isFiltersApplied = value;
                OnPropertyChanged(nameof(IsFiltersApplied));
            }
        }

        /// <summary>
        /// Each read of these properties creates a new RelayCommand around the async method.
        /// </summary>
        public RelayCommand OpenFiltersPageCommand => new RelayCommand(async () => await OpenFiltersPageAsync());
        public RelayCommand AverageCostTooltipCommand => new RelayCommand(async () => await ShowAverageCostTooltipAsync());

        public ObservableCollection<TreatmentEntityViewModel> FoundResults
        {
            get => foundResults;
            set
            {
                if(Equals(foundResults, value))
                {
                    return;
                }
                foundResults = value;
                OnPropertyChanged(nameof(FoundResults));
            }
        }

        public bool IsSearchResultsLoading
        {
            get => isSearchResultsLoading;
            private set
            {
                if (isSearchResultsLoading == value)
                {
                    return;
                }
                isSearchResultsLoading = value;
                OnPropertyChanged(nameof(IsSearchResultsLoading));
            }
        }

        public bool IsAverageCostLoading
        {
            get => isAverageCostLoading;

            private set
            {
                if (isAverageCostLoading == value)
                {
                    return;
                }
                isAverageCostLoading = value;
                OnPropertyChanged(nameof(IsAverageCostLoading));
            }
        }

        public bool IsEmptyResults
        {
            get => isEmptyResults;
            private set
            {
                if (isEmptyResults == value)
                {
                    return;
                }
                isEmptyResults = value;
                OnPropertyChanged(nameof(IsEmptyResults));
            }
        }

        public string TotalRecords
        {
            get => totalRecords;
            set
            {
                if (string.Equals(totalRecords, value, StringComparison.Ordinal))
                {
                    return;
                }
                totalRecords = value;
                OnPropertyChanged(nameof(TotalRecords));
            }
        }

        public string TotalChargeAmount
        {
            get => totalChargeAmount;
            set
            {
                if (string.Equals(totalChargeAmount, value, StringComparison.Ordinal))
                {
                    return;
                }
                totalChargeAmount = value;
                OnPropertyChanged(nameof(TotalChargeAmount));
            }
        }

        public string TotalOutOfPocketAmount
        {
            get => totalOutOfPocketAmount;
            set
            {
                if (string.Equals(totalOutOfPocketAmount, value, StringComparison.Ordinal))
                {
                    return;
                }
                totalOutOfPocketAmount = value;
                OnPropertyChanged(nameof(TotalOutOfPocketAmount));
            }
        }

        public string Address
        {
            get => address;
            set
            {
                if (string.Equals(address, value, StringComparison.Ordinal))
                {
                    return;
                }
                address = value;
                OnPropertyChanged(nameof(Address));
            }
        }

        /// <summary>
        /// The verbatim interpolated string wraps the name in double quotes, so a treatment named
        /// MRI is shown as "MRI" including the quote marks.
        /// </summary>
        public string TreatmentName => $@"""{Treatment.Name}""";

        public string MatchedDomesticNetworksText
        {
            get => matchedDomesticNetworksText;
            private set
            {
                if (string.Equals(matchedDomesticNetworksText, value, StringComparison.Ordinal))
                {
                    return;
                }
                matchedDomesticNetworksText = value;
                OnPropertyChanged(nameof(MatchedDomesticNetworksText));
            }
        }

        public bool MatchedDomesticNetworksTextVisibility
        {
            get => matchedDomesticNetworksTextVisibility;

            private set
            {
                if (matchedDomesticNetworksTextVisibility == value)
                {
                    return;
                }
                matchedDomesticNetworksTextVisibility = value;
                OnPropertyChanged(nameof(MatchedDomesticNetworksTextVisibility));
            }
        }

        /// <summary>
        /// Sets the note shown about the member's domestic networks. It walks the configured notes
        /// in order and uses the first one whose set of network ids DomesticNetworkHelper accepts
        /// for the loaded networks. If none match, it falls back to the description of the first
        /// loaded network. The same text is passed twice to string.Format, so the dictionary
        /// template may refer to it as either {0} or {1}.
        /// </summary>
        public void CheckDomesticNetworksMatches()
        {
            try
            {
                // Leaves the text unchanged when networks are not loaded yet or no notes are
                // configured. GetAllData calls this only right after a successful network fetch.
                if (networkDataResponseModel == null || Metadata.TCNSettings?.DomesticNetworkAdditionalNotes?.DomesticNetworkNotes == null)
                {
                    return;
                }

                var domesticNetworkAdditionalNote = DictionaryProvider["averageCost.page.domesticNetworkAdditionalNote"];
                var checkSuccess = false;
                foreach (var dnNote in Metadata.TCNSettings.DomesticNetworkAdditionalNotes.DomesticNetworkNotes)
                {
                    if (DomesticNetworkHelper.CheckCombinationOfUserDomesticNetworks(networkDataResponseModel, dnNote.DomesticNetworkIds.ToList()))
                    {
                        checkSuccess = true;
                        MatchedDomesticNetworksText = string.Format(domesticNetworkAdditionalNote, dnNote.DomesticNetworkText, dnNote.DomesticNetworkText);
                        // The first matching note wins, so the order of notes in the settings
                        // decides ties.
                        break;
                    }
                }
                if (!checkSuccess)
                {
                    var domNet = networkDataResponseModel.NetworkData.FirstOrDefault().NetworkDescription;
                    // A blank first-network description leaves the current text as it was.
                    if (!string.IsNullOrWhiteSpace(domNet))
                    {
                        MatchedDomesticNetworksText = string.Format(domesticNetworkAdditionalNote, domNet, domNet);
                    }
                }
            }
            catch (Exception x)
            {
                Device.BeginInvokeOnMainThread(async () => ErrorHandlerService.ShowExceptionStackTrace(x));
            }
        }

        /// <summary>
        /// Main load sequence. It fetches networks and catalog once each and builds the filter
        /// lists from them, then refreshes the address, the cost estimate and the first page of
        /// results. doSearchMemberAddress is true for the constructor's load and false after
        /// filters are applied, so a filtered run keeps the address chosen on the filters page.
        /// </summary>
        public async Task GetAllData(bool doSearchMemberAddress)
        {
            try
            {
                // All three flags go up together. IsAverageCostLoading is cleared by the finally
                // block of GetCostEstimatesAsync, IsSearchResultsLoading by the work that
                // LoadFirstPageAsync posts, and IsBusy at the end of this method.
                // OpenFiltersPageAsync does nothing while IsBusy is set.
                IsBusy = true;
                IsSearchResultsLoading = true;
                IsAverageCostLoading = true;

                // This list is filled only on a run that fetches the networks, and it reaches
                // filterData only on a run that fetches the catalog. Later runs leave filterData's
                // lists as the filters page returned them.
                var domesticList = new List<CheckBoxViewModel>();
                if (networkDataResponseModel == null)
                {
                    networkDataResponseModel = await GetDomesticNetworksAsync();
                    if (networkDataResponseModel?.TotalRecords > 0)
                    {
                        foreach (var item in networkDataResponseModel.NetworkData)
                        {
                            // Each network becomes an unchecked checkbox built from its
                            // description and its prefix string.
                            domesticList.Add(new CheckBoxViewModel(item.NetworkDescription, item.NetworkPrefix, null, null, false));
                        }

                        CheckDomesticNetworksMatches();
                    }
                }

                if (catalogDataResponseModel == null)
                {
                    catalogDataResponseModel = await GetCatalogDataAsync();
                    var catalog = catalogDataResponseModel?.CatalogData;
                    // A treatment id is required because the specialty and place lists are
                    // filtered by Id1 equal to Treatment.Id.
                    if (catalog != null && !string.IsNullOrWhiteSpace(Treatment.Id))
                    {
                        // One checkbox per distinct Desc2 among this treatment's
                        // provider-specialty rows, carrying the Code2 of the first row in each
                        // group. For example, two rows both described "Cardiology" with codes A
                        // and B yield one checkbox carrying A.
                        var specialtiesList = catalog
                            .Where(x => x.Id1 == Treatment.Id && x.Type == ProviderSpecialtyCatalogType)
                            .GroupBy(x => x.Desc2)
                            .Select(r => new CheckBoxViewModel(r.Key, r.FirstOrDefault().Code2, null, null, false)).ToList();

                        // The same grouping as above, applied to this treatment's
                        // facility-specialty rows.
                        var placesList = catalog
                            .Where(x => x.Id1 == Treatment.Id && x.Type == FacilitySpecialtyCatalogType)
                            .GroupBy(x => x.Desc2)
                            .Select(r => new CheckBoxViewModel(r.Key, r.FirstOrDefault().Code2, null, null, false)).ToList();

                        // Attribute checkboxes come from PREF rows whose Code2 contains "FSERV".
                        // They are not limited to the current treatment, and they are the only
                        // lists built with the last constructor argument set to true.
                        var attributes = catalog
                            .Where(x => x.Type == "PREF" && (x.Code2.Contains("FSERV")))
                            .GroupBy(x => x.Desc2)
                            .Select(r => new CheckBoxViewModel(r.Key, r.FirstOrDefault().Code2, null, null, true)).ToList();

                        // Only the codes are kept here. This list serves as a lookup set in the
                        // mapping loop below and is never shown directly.
                        var providerTypes = catalog
                            .Where(x => x.Type == "PREF" && (x.Code2.Contains("PROVTYP")))
                            .GroupBy(x => x.Desc2)
                            .Select(r => r.FirstOrDefault().Code2)
                            .ToList();

                        // The content dictionary holds a JSON object of mapping keys. Each value
                        // is a '|'-separated list of codes, and each key also selects a title
                        // label under averageCost.attributeKeyMappings.titleLabel.
                        var mappings = ContentProvider.Current.Dictionaries.Dictionary.SelectToken("averageCost.attributeKeyMappings.mappingKeys");
                        var mappingsObj = Newtonsoft.Json.Linq.JObject.Parse(mappings.ToString());

                        // For each mapping whose value mentions PROVTYP, every listed code that
                        // also appears in providerTypes is attached to the attribute whose trimmed
                        // name equals the mapping's trimmed title label. The code is appended as
                        // "|code" to that attribute's AdditionalInfo unless AdditionalInfo already
                        // contains it as a substring. Otherwise a new checkbox with that label and
                        // code is added. The label lookup happens once before the inner loop, so
                        // when no attribute matches the label, each code gets its own new
                        // checkbox.
                        foreach (var mapping in mappingsObj)
                        {
                            if (mapping.Value.ToString().Contains("PROVTYP"))
                            {
                                var titleLabel = ContentProvider.Current.Dictionaries["averageCost.attributeKeyMappings.titleLabel." + mapping.Key];

                                var attributeToAddCode2 = attributes.FirstOrDefault(l => l.Name.Trim() == titleLabel.Trim());

                                foreach (var value in mapping.Value.ToString().Split('|'))
                                {
                                    if (providerTypes.Contains(value))
                                    {
                                        if (attributeToAddCode2 != null && !attributeToAddCode2.AdditionalInfo.Contains(value))
                                        {
                                            attributeToAddCode2.AdditionalInfo += "|" + value;
                                        }
                                        else
                                        {
                                            var model = new CheckBoxViewModel(ContentProvider.Current.Dictionaries["averageCost.attributeKeyMappings.titleLabel." + mapping.Key], value, null, null, true);
                                            attributes.Add(model);
                                        }
                                    }
                                }
                            }
                        }

                        // Sorting by name happens after the mapped entries are added, so the new
                        // entries are placed alphabetically among the FSERV attributes.
                        attributes = attributes.OrderBy(s => s.Name).ToList();

                        // Networks come first, then the sorted attributes; both end up in the
                        // single list assigned to DomesticNetworksOriginalList below.
                        domesticList.AddRange(attributes);

                        filterData.DomesticNetworksOriginalList = new ExpandableListViewModel(domesticList, 3);
                        filterData.SpecialtiesViewModel = new ExpandableListViewModel(specialtiesList, 3);
                        filterData.PlacesViewModel = new ExpandableListViewModel(placesList, 3);
                    }
                }

                // The address must be fetched first. GetCostEstimatesAsync reads the stored
                // response when resolving the mailing address, and the page load geocodes the zip
                // that step leaves in filterData.
                await GetMailingAddressAsync();
                await GetCostEstimatesAsync(doSearchMemberAddress);
                // LoadFirstPageAsync only posts its work to the main thread, so IsBusy below can
                // drop to false before the results have actually arrived.
                await LoadFirstPageAsync(doSearchMemberAddress);

                IsBusy = false;
            }
            catch (Exception x)
            {
                // On any failure every loading flag is cleared, so no spinner stays up; the error
                // is reported on the main thread.
                IsBusy = false;
                IsSearchResultsLoading = false;
                IsAverageCostLoading = false;
                Device.BeginInvokeOnMainThread(async () => ErrorHandlerService.ShowExceptionStackTrace(x));
            }
        }

        /// <summary>
        /// Fills the average charge and out-of-pocket texts from the cost-estimate service for the
        /// current treatment and address. Both texts fall back to the not-available dictionary text
        /// if the response reports errors or a call throws.
        /// </summary>
        public async Task GetCostEstimatesAsync(bool searchNewAddress)
        {
            try
            {
                IsAverageCostLoading = true;

	            if (searchNewAddress)
	            {
		            // Resolves the address again from the stored address response. When this is
		            // false, the address already in filterData is used, for example the one chosen
		            // on the filters page.
		            filterData.AddressInfo = GetUserMailingAddress(filterData.MemeCk);
	            }
	            
                // Zip+4 values are cut to five characters, e.g. "12345-6789" becomes "12345". This
                // changes filterData's address in place, so the later geocoding call also sees the
                // five-character zip.
                if (filterData.AddressInfo.Zip.Length > 5)
                {
                    filterData.AddressInfo.Zip = filterData.AddressInfo.Zip.Substring(0, 5);
                }

                // No county is passed; the joiner receives only city, state and zip for the
                // displayed location.
                Address = TextHelper.CountyCityStateZipCodeJoiner(null, filterData.AddressInfo.City, filterData.AddressInfo.State, filterData.AddressInfo.Zip);

                var request = new GetCostEstimatesRequestModel
                { 
                    TreatmentId = filterData.TreatmentId,
                    MemberKey = filterData.MemeCk,
                    City = filterData.AddressInfo.City,
                    State = filterData.AddressInfo.State,
                    ZipCode = filterData.AddressInfo.Zip
                };

                var response = await treatmentCostService.GetCostEstimatesAsync(request);

                if (!response.HasErrors)
                {
                    // Only the summary whose Type is "REGIONAL_IN_NETWORK" is used for both
                    // amounts.
                    var estimateTotal = response.GetCostEstimatesReturn.CostEstimate.EstimateSummaries.FirstOrDefault(e => e.Type == "REGIONAL_IN_NETWORK");

                    // A positive HRA auto payment is added to the out-of-pocket amount, e.g. 50 +
                    // 120 gives 170. When it is null or zero, the out-of-pocket amount is used
                    // alone.
                    if (estimateTotal.EstimateTotal.TotalHRAAutoPayment != null && estimateTotal.EstimateTotal.TotalHRAAutoPayment > 0)
                    {
                        totalOutOfPocketAmountOriginal = estimateTotal.EstimateTotal.TotalHRAAutoPayment + estimateTotal.EstimateTotal.TotalOutOfPocketAmount;
                    }
                    else
                    {
                        totalOutOfPocketAmountOriginal = estimateTotal.EstimateTotal.TotalOutOfPocketAmount;
                    }
                    // Both amounts are formatted as currency with two decimals in the current
                    // culture, e.g. 1234.5 becomes "$1,234.50" under en-US.
                    TotalChargeAmount = estimateTotal.EstimateTotal.TotalChargeAmount.Value.ToString("C2", CultureInfo.CurrentCulture);
                    TotalOutOfPocketAmount = totalOutOfPocketAmountOriginal.Value.ToString("C2", CultureInfo.CurrentCulture);

                    IsContentAvailable = true;
                }
                else
                {
                    // An error response marks the data unavailable and shows the not-available
                    // text in place of both amounts.
                    DataIsUnavailable = true;
                    TotalChargeAmount = DictionaryProvider["averageCost.component.notAvailableText"];
                    TotalOutOfPocketAmount = DictionaryProvider["averageCost.component.notAvailableText"];
                }
            }
            catch (Exception x)
            {
                ErrorHandlerService.ShowExceptionStackTrace(x);
                Debugger.Break();

                DataIsUnavailable = true;
                TotalChargeAmount = DictionaryProvider["averageCost.component.notAvailableText"];
                TotalOutOfPocketAmount = DictionaryProvider["averageCost.component.notAvailableText"];
            }
            finally
            {
                // Runs on success, error response and exception alike, so the average-cost spinner
                // always stops.
                IsAverageCostLoading = false;
            }
        }

        /// <summary>
        /// Stores the address response only on HTTP 200. Otherwise the previous response is kept
        /// (null on the first run) and the data is marked unavailable.
        /// </summary>
        public async Task GetMailingAddressAsync()
        {
            try
            {
                var response = await treatmentCostService.GetAddressesAsync();

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    addressInfoResponseModel = response;
                }
                else
                {
                    DataIsUnavailable = true;
                }
            }
            catch (Exception x)
            {
                ErrorHandlerService.ShowExceptionStackTrace(x);
                Debugger.Break();

                DataIsUnavailable = true;
            }
        }

        /// <summary>
        /// Picks the mailing address for the member whose MemeCk matches. It finds that member in
        /// MemberList, then the address in AddressList whose AddressType equals the member's
        /// MailAddressType. If no member matches, an empty AddressInfo is returned; if no address
        /// matches, FirstOrDefault yields null. Any exception also produces an empty AddressInfo.
        /// </summary>
        public AddressInfo GetUserMailingAddress(string memeCk)
        {
            try
            {
                var address = new AddressInfo();
                // Reads the response stored by GetMailingAddressAsync and makes no call of its
                // own, so that method must have run first.
                var response = addressInfoResponseModel;

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var user = response.MemberList.FirstOrDefault(m => m.MemeCk == memeCk);
                    if (user != null)
                    {
                        address = response.AddressList.FirstOrDefault(a => a.AddressType == user.MailAddressType);

                        IsContentAvailable = true;
                    }
                }
                else
                {
                    DataIsUnavailable = true;
                }

                return address;
            }
            catch (Exception x)
            {
                ErrorHandlerService.ShowExceptionStackTrace(x);
                Debugger.Break();

                DataIsUnavailable = true;

                return new AddressInfo();
            }
        }

        /// <summary>
        /// Requests the networks with the SbsbCk taken from the signed-in user's profile. Returns
        /// the response only on HTTP 200; on any other status or an exception it marks the data
        /// unavailable and returns null, so GetAllData retries on its next run.
        /// </summary>
        public async Task<NetworkDataResponseModel> GetDomesticNetworksAsync()
        {
            try
            {
                var sbsbCk = UserProvider.Current.AdditionalProfile.AdditionalElig.MemberDet.SbsbCk;
                var response = await treatmentCostService.GetDomesticNetworksAsync(sbsbCk, false);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return response;
                }

                DataIsUnavailable = true;
                return null;
            }
            catch (Exception x)
            {
                ErrorHandlerService.ShowExceptionStackTrace(x);
                DataIsUnavailable = true;
                return null;
            }
        }

        public async Task<CatalogDataResponseModel> GetCatalogDataAsync()
        {
            try
            {
                var response = await treatmentCostService.GetCatalogDataAsync();
                // This second response is used only as a success check; only the catalog response
                // is returned.
                var catalogSegmentByTreatment = await treatmentCostService.GetTreatmentSummaryByStatusResponseModelAsync();
                // Both calls must return HTTP 200; otherwise null is returned and the catalog is
                // fetched again on the next run.
                if (response.StatusCode == HttpStatusCode.OK && catalogSegmentByTreatment.StatusCode == HttpStatusCode.OK)
                {
                    return response;
                }
                DataIsUnavailable = true;
                return null;
            }
            catch (Exception x)
            {
                Device.BeginInvokeOnMainThread(async () => ErrorHandlerService.ShowExceptionStackTrace(x));
                DataIsUnavailable = true;
                return null;
            }
        }

        /// <summary>
        /// Resets paging and loads page 1 on the main thread. The returned task completes as soon
        /// as the work is posted, not when the page has loaded. callFromResultsPage only decides
        /// which analytics event an empty result logs.
        /// </summary>
        public async Task LoadFirstPageAsync(bool callFromResultsPage)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    if (treatmentCostResultsPage != null && treatmentCostResultsPage.ResultsList != null && treatmentCostResultsPage.ResultsList.PageControl != null) 
                    {
                        // The pager is hidden while loading and shown again only once a new page
                        // count has been set.
                        treatmentCostResultsPage.ResultsList.PageControl.IsVisible = false;
                    }
                    IsSearchResultsLoading = true;
                    // Going back to page 1 makes LoadPageAsync request items 1 to 10.
                    pageNumber = 1;

                    var result = await LoadPageAsync(filterData);

                    // A null result (LoadPageAsync failed) is handled as an empty one: the list is
                    // cleared, the empty state is shown, the count label is blanked and pageCount
                    // becomes 0.
                    if (result == null || !result.Entities.Any())
                    {
                        FoundResults?.Clear();
                        SendEmptyResultsEvent(callFromResultsPage);
                        IsEmptyResults = true;
                        TotalRecords = string.Empty;
                        pageCount = 0;
                        return;
                    }

                    IsEmptyResults = false;

                    // Ceiling division: 23 records gives (23 + 9) / 10 = 3 pages, 20 gives 2, and
                    // 1 gives 1.
                    pageCount = ((result.TotalRecords + itemsCountPerPage - 1) / itemsCountPerPage);

                    if (treatmentCostResultsPage != null && treatmentCostResultsPage.ResultsList != null && treatmentCostResultsPage.ResultsList.PageControl != null)
                    {
                        if (pageCount > 1)
                        {
                            // Detaching before and reattaching after keeps one OnPageChanged
                            // subscription across repeated first-page loads, and no page-change
                            // event raised during SetPageCount reaches the handler.
                            treatmentCostResultsPage.ResultsList.PageControl.CurrentPageChanged -= OnPageChanged;
                            await Task.Run(async () => await treatmentCostResultsPage.ResultsList.PageControl.SetPageCount(pageCount,false));
                            treatmentCostResultsPage.ResultsList.PageControl.IsVisible = true; // to make sure control shown after pageCount updated
                            treatmentCostResultsPage.ResultsList.PageControl.CurrentPageChanged += OnPageChanged;
                        }
                        else
                        {
                            treatmentCostResultsPage.ResultsList.PageControl.IsVisible = false;// to make sure control hidden when only one page
                        }
                    }

                    // Combines the dictionary's results label with the total count, e.g. label
                    // (23).
                    TotalRecords = $"{DictionaryProvider["averageCost.page.item.results"]} ({result.TotalRecords})";

                    // AddItems posts its own work back to the main thread, so the list is filled
                    // after this await returns.
                    await Task.Run(async () => await AddItems(result.Entities.ToList()));
                }
                catch (Exception x)
                {
                    ErrorHandlerService.ShowExceptionStackTrace(x);
                    DataIsUnavailable = true;
                    // Picks the tooltip by page, as the other load paths do. pageNumber was reset
                    // to 1 above, so this is normally the first-load error.
                    if (pageNumber == 1)
                    {
                        ShowErrorTooltip();
                    }
                    else
                    {
                        ShowExtraLoadingErrorTooltip();
                    }
                }
                finally
                {
                    IsSearchResultsLoading = false;
                }
            });
        }

        /// <summary>
        /// Loads the page the pager now shows. Page changes that arrive while a load is running are
        /// ignored, and the view is scrolled to the top before the new page loads.
        /// </summary>
        public async void OnPageChanged(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    if (!IsSearchResultsLoading && treatmentCostResultsPage != null && treatmentCostResultsPage.ResultsList != null && treatmentCostResultsPage.ResultsList.PageControl != null)
                    {
                        treatmentCostResultsPage.ResetScroll();

                        await LoadPageByNumberAsync(treatmentCostResultsPage.ResultsList.PageControl.CurrentPage);
                    }
                }
                catch (Exception x)
                {
                    ErrorHandlerService.ShowExceptionStackTrace(x);
                }
            });
        }

        /// <summary>
        /// Loads one page by number into the existing list. An empty or null result leaves the
        /// current items in place; the page count and total label are not touched.
        /// </summary>
        public async Task LoadPageByNumberAsync(int pageNum)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    IsSearchResultsLoading = true;
                    pageNumber = pageNum;

                    var result = await LoadPageAsync(filterData);

                    if (result == null || !result.Entities.Any())
                    {
                        return;
                    }
                        
                    await Task.Run(async () => await AddItems(result.Entities.ToList()));
                }
                catch (Exception x)
                {
                    ErrorHandlerService.ShowExceptionStackTrace(x);
                    DataIsUnavailable = true;
                    if (pageNumber == 1)
                    {
                        ShowErrorTooltip();
                    }
                    else
                    {
                        ShowExtraLoadingErrorTooltip();
                    }
                }
                finally
                {
                    IsSearchResultsLoading = false;
                }
            });
        }

        /// <summary>
        /// Geocodes the current zip, then requests one page of entities for the treatment within
        /// the target distance, using the filter criteria from the model. The location always comes
        /// from filterData, while the criteria come from model; the callers pass filterData, so
        /// both match. On any exception it shows the matching error tooltip and returns null.
        /// </summary>
        async Task<TreatmentEntityDetailResponseModel> LoadPageAsync(AverageFiltersModel model = null)
        {
            try
            {
                var request = new GeocodingRequestModel()
                {
                    PostalCode = filterData.AddressInfo.Zip
                };

                var response = await treatmentCostService.GetGeocodingByZipAsync(request);

                TreatmentEntityDetailRequestModel detailRequestModel = new TreatmentEntityDetailRequestModel
                {
                    TreatmentId = int.Parse(filterData.TreatmentId),
                    MemberContrivedKey = int.Parse(UserProvider.Current.AdditionalProfile.AdditionalElig.MemberDet.SbsbCk),
                    Location = new Location
                    {
                        Latitude = response.Latitude,
                        Longitude = response.Longitude,
                        TargetDistanceInMiles = (filterData.TargetDistanceInMiles == -1) ? 25 : filterData.TargetDistanceInMiles
                    },
                    PaginationDetails = new PaginationDetails
                    {
                        StartIndex = 1 + (itemsCountPerPage * (pageNumber - 1)),
                        EndIndex = itemsCountPerPage + (itemsCountPerPage * (pageNumber - 1))
                    },
                    Specialty = model?.Specialty ?? Enumerable.Empty<string>(),
                    EntityCode = model?.EntityCode ?? Enumerable.Empty<string>(),
                    EntitySearchBy = new EntitySearchBy
                    {
                        Name = model?.Name ?? string.Empty,
                        Type = model?.Type ?? string.Empty
                    },
                    Network = model?.SelectedNetwork ?? Enumerable.Empty<string>(),
                    DomesticNetwork = model?.SelectedDomesticNetwork ?? Enumerable.Empty<string>()
                };

                return await treatmentCostService.GetTreatmentsDetailsAsync(detailRequestModel);
            }
            catch (Exception x)
            {
                Device.BeginInvokeOnMainThread(async () => ErrorHandlerService.ShowExceptionStackTrace(x));
                Debugger.Break();
                DataIsUnavailable = true;

                // The error tooltip is shown here and null is returned. LoadFirstPageAsync then
                // shows the empty state, while LoadPageByNumberAsync keeps the current list.
                if (pageNumber == 1)
                {
                    ShowErrorTooltip();
                }
                else
                {
                    ShowExtraLoadingErrorTooltip();
                }

                return null;
            }
        }

        /// <summary>
        /// Replaces the shown results with view models for the given entities, on the main thread.
        /// It scrolls to the top and gives the page an empty list, refills FoundResults, and then
        /// assigns FoundResults back to the page. Each item gets the treatment, the average
        /// out-of-pocket amount, the current member, its specialty names, the claim-override flag
        /// and its network descriptions.
        /// </summary>
        async Task AddItems(IEnumerable<Entity> items)
        {
	        Device.BeginInvokeOnMainThread( async () =>
            {
                try
                {
                    if (treatmentCostResultsPage != null && treatmentCostResultsPage.ResultsList != null)
                    {
                        treatmentCostResultsPage.ResetScroll();
                        treatmentCostResultsPage.ResultsList.Results = new ObservableCollection<TreatmentEntityViewModel>();
                    }
                    if (items != null && FoundResults != null)
                    {
                        FoundResults.Clear();

                        foreach (var item in items)
                        {

                            // The filter zip is passed to each item together with its entity.
                            var itemVM = new TreatmentEntityViewModel(item, filterData.AddressInfo.Zip);
                       
                            itemVM.SetPageIsSearchResultFlag();
                            itemVM.Treatment = Treatment;
                            // Every item receives the same average out-of-pocket value from the
                            // last cost estimate, which may be null if that estimate failed.
                            itemVM.AverageTotalOutOfPocketAmount = totalOutOfPocketAmountOriginal;

                            // Set Member for SearchResult
                            var currentMember = UserProvider.Current.ExtendedProfile.CoreEligibility.Members.Select(m => new CanonicalMemberViewModel(m, false)).First(m => m.MemeCk == filterData.MemeCk);
                            // The member is looked up by filterData.MemeCk among the profile's
                            // members. First throws when none matches, and the outer catch then
                            // stops filling the list.
                            if (currentMember != null)
                            {
                                itemVM.Member = currentMember;
                            }

                            // Specialties
                            string searchType = item.EntityCode.ToUpper();
                            
                            // EntityCode "P" maps to provider specialties and "F" to facility
                            // specialties. Any other code gives a null type, for which
                            // GetSpecialtiesNamesByType returns an empty list.
                            var itemSpecialtiesTypeByCode = searchType == "P" ? ProviderSpecialtyCatalogType :
                                                        searchType == "F" ? FacilitySpecialtyCatalogType : null;

                            itemVM.Specialties = GetSpecialtiesNamesByType(item.Specialty, itemSpecialtiesTypeByCode);
                            
                            // ClaimOverride only applicable to facilities
                            itemVM.IsClaimOverride = GetClaimOverride(item.Specialty, searchType);

                            // Newline-joined descriptions of the loaded networks that this entity
                            // belongs to.
                            itemVM.DomesticNetwork = GetDomesticNetworkDescription(item);
                        
                            FoundResults.Add(itemVM);
                        }

                        if (treatmentCostResultsPage != null && treatmentCostResultsPage.ResultsList != null)
                        {
                            // Assigning the refilled collection back to the page shows the new
                            // items.
                            treatmentCostResultsPage.ResultsList.Results = FoundResults;
                        }
                    }
                }
                catch (Exception x)
                {
                    ErrorHandlerService.ShowExceptionStackTrace(x);
                }
            });
        }

        /// <summary>
        /// Logs the not-found analytics event. The average-cost event is logged when the flag is
        /// true (the constructor's load), and the filters event when it is false (a load after
        /// filters were applied).
        /// </summary>
        void SendEmptyResultsEvent(bool callFromResultsPage)
        {
            try
            {
                if (callFromResultsPage)
                {
                    AnalyticProvider.Current.LogEvent("medical_cost_estimate_average_cost", "result", "not-found");
                }
                else
                {
                    AnalyticProvider.Current.LogEvent("apply_medical_cost_filters_results", "result", "not-found");
                }
            }
            catch (Exception x)
            {
                Device.BeginInvokeOnMainThread(async () => ErrorHandlerService.ShowExceptionStackTrace(x));
            }
        }

        /// <summary>
        /// Opens the filters page, but only when no load is running. The page gets a clone of
        /// filterData, a callback that applies the returned model, and the stored address response.
        /// </summary>
        async Task OpenFiltersPageAsync()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {  
                try
                {
                if (IsBusy)
                {
                    return;
                }

                await Application.Current.MainPage.Navigation.PushAsync(
                    new TreatmentCostFiltersPage((AverageFiltersModel)filterData.Clone(),
                        async (AverageFiltersModel model) =>
                    {
                        await ApplyFiltersAsync(model);
                    }, addressInfoResponseModel));
                }
                catch (Exception x)
                {
                    ErrorHandlerService.ShowExceptionStackTrace(x);
                }
            });
        }

        /// <summary>
        /// Applies the model returned by the filters page. A null model changes nothing. Otherwise
        /// the pager is hidden, filterData is replaced, the total label is cleared and GetAllData
        /// runs with false, so the chosen address is kept and the cached networks and catalog are
        /// not fetched again.
        /// </summary>
        async Task ApplyFiltersAsync(AverageFiltersModel model)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    if (model != null)
                    {
                        if (treatmentCostResultsPage != null && treatmentCostResultsPage.ResultsList != null && treatmentCostResultsPage.ResultsList.PageControl != null)
                        {
                            treatmentCostResultsPage.ResultsList.PageControl.IsVisible = false;
                        }
                        filterData = model;

                        IsFiltersApplied = model.IsFiltersApplied;
                        TotalRecords = string.Empty;

                        await Task.Run(async () => await GetAllData(false));
                    }
                }
                catch (Exception x)
                {
                    ErrorHandlerService.ShowExceptionStackTrace(x);
                }
            });
        }

        /// <summary>
        /// First-load failure modal. Its text is built from two dictionary entries on separate
        /// lines, with a third entry passed alongside.
        /// </summary>
        void ShowErrorTooltip()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    await NavigationHelper.OpenModal(new DescriptionTooltip(
                        DictionaryProvider["averageCost.page.serviceUnavailable"] + Environment.NewLine +
                        DictionaryProvider["averageCost.page.dataUnavailable"],
                        DictionaryProvider["averageCost.page.unexpectedError"],
                        "CLOSE"));
                }
                catch (Exception x)
                {
                    ErrorHandlerService.ShowExceptionStackTrace(x);
                }
            });
        }

        async Task ShowAverageCostTooltipAsync()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    await NavigationHelper.OpenModal(new DescriptionTooltip(
                        DictionaryProvider["averageCost.component.tooltipText"],
                        DictionaryProvider["averageCost.component.tooltipCaption"],
                        "CLOSE"));
                }
                catch (Exception x)
                {
                    ErrorHandlerService.ShowExceptionStackTrace(x);
                }
            });
        }

        /// <summary>
        /// Failure modal for loading any page after the first; only one dictionary text is passed.
        /// </summary>
        void ShowExtraLoadingErrorTooltip()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    await NavigationHelper.OpenModal(new DescriptionTooltip(
                        DictionaryProvider["averageCost.page.resultsCannotBeLoaded"],
                        null, 
                        "CLOSE"));
                }
                catch (Exception x)
                {
                    ErrorHandlerService.ShowExceptionStackTrace(x);
                }
            });
        }

        /// <summary>
        /// Maps an item's specialty codes to the distinct Desc2 names of catalog rows of the given
        /// type (compared without case) whose Code2 is among those codes. For example, codes A and
        /// B matching rows described X, X and Y give X and Y. If any input is null or empty, or the
        /// type is missing, an empty list is returned. The returned query is deferred and runs
        /// against the catalog when the caller enumerates it.
        /// </summary>
        IEnumerable<string> GetSpecialtiesNamesByType(IEnumerable<string> itemSpecialties, string type)
        {
            try
            {
                if (itemSpecialties != null && catalogDataResponseModel != null && catalogDataResponseModel.CatalogData.Count() > 0 && itemSpecialties.Count() > 0  && !string.IsNullOrEmpty(type))
                {
                    var itemSpecialtyList = catalogDataResponseModel.CatalogData
                        .Where(d => d.Type.ToUpper() == type.ToUpper() && itemSpecialties.Contains(d.Code2))
                        .Select(i => i.Desc2)
                        .GroupBy(oi => oi)
                        .Select(oi => oi.Key);

                    return itemSpecialtyList;
                }
            }
            catch (Exception x)
            {
                Device.BeginInvokeOnMainThread(async () => ErrorHandlerService.ShowExceptionStackTrace(x));
            }
            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Only facility items ("F") can have a claim override. The first facility-specialty
        /// catalog row whose Code2 is among the item's specialties decides the flag, which is true
        /// when that row's ClaimOverride is "Y" in any case. Every other case returns false.
        /// </summary>
        bool GetClaimOverride(IEnumerable<string> itemSpecialties, string type)
        {
            try
            {
                if (type=="F")
                {
                    var isClaimOverride = catalogDataResponseModel
                    .CatalogData.FirstOrDefault(d => d.Type.ToUpper() == FacilitySpecialtyCatalogType && itemSpecialties.Contains(d.Code2));

                    if (isClaimOverride != null)
                    {
                        return isClaimOverride.ClaimOverride.Equals("Y", StringComparison.OrdinalIgnoreCase);
                    }
                }
            }
            catch (Exception x)
            {
                Device.BeginInvokeOnMainThread(async () => ErrorHandlerService.ShowExceptionStackTrace(x));
            }

            return false;
        }

        /// <summary>
        /// Lists the descriptions of the loaded networks the entity belongs to. A network counts
        /// when any of the entity's DomesticNetwork codes equals one of its comma-separated
        /// prefixes. For example, prefixes "A,B" with the entity code B include that network. The
        /// descriptions are deduplicated, sorted and joined with newlines.
        /// </summary>
        string GetDomesticNetworkDescription(Entity item)
        {
            try
            {
                // Returns an empty string when there are no loaded networks or the entity lists no
                // network codes.
                if (networkDataResponseModel == null || networkDataResponseModel.NetworkData.Count() == 0 || item.DomesticNetwork == null || item.DomesticNetwork.Count() == 0)
                {
                    return string.Empty;
                }

                var descriptResult = new List<string>();
                foreach (var network in networkDataResponseModel.NetworkData)
                {
                    var prefixes = network.NetworkPrefix.Split(',');
                    var prefixesInItem = item.DomesticNetwork.Any(dn => prefixes.Contains(dn));
                    if (prefixesInItem)
                    {
                        descriptResult.Add(network.NetworkDescription);
                    }
                }
                return string.Join(Environment.NewLine,
                    descriptResult.Select(s => s)
                    .GroupBy(r => r)
                    .Select(r => r.Key)
                    .OrderBy(s => s)
                    .Select(s => s));
            }
            catch (Exception x)
            {
                Device.BeginInvokeOnMainThread(async () => ErrorHandlerService.ShowExceptionStackTrace(x));
            }
            return string.Empty;
        }
    }
}
