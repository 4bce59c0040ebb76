/*
 * A view model for a treatment-cost filter screen. It rebuilds checkbox, list and picker state
 * from an incoming AverageFiltersModel, lets the user narrow results to providers, places or both,
 * and on apply packs the choices into a new AverageFiltersModel that goes back through a callback
 * before the page is popped. The constructor runs Init synchronously, then queues SetRequestedData
 * on the main thread, which restores the distance and the selected member and so starts the
 * zip-to-county lookup. DomesticNetworks.ItemsList is the shared working list: top-level networks,
 * the EPC and Preferred Location boxes, then Preferred Location sub-items appended at its end. The
 * Show* methods and ResetNetworksList keep that list in step with IsProvidersVisibility and
 * IsPlacesVisibility.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Member.NativeApp.Helpers;
using Member.NativeApp.Services;
using Member.NativeApp.Services.TreatmentCost;
using Member.NativeApp.ViewModels.General;
using SELREBEX.Foundation.Member.DataContracts.Account;
using Member.NativeApp.Models;
using Member.NativeApp.Views.Tooltips;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using SELREBEX.Foundation.Member.DataContracts.UserModels;

namespace Member.NativeApp.ViewModels.TreatmentCost
{
    public class TreatmentCostFiltersViewModel : BaseViewModel
    {
        /// <summary>
        /// Used only by ApplyButtonAsync, to pop this page after the result has been handed back.
        /// </summary>
        private readonly INavigation navigation;

        private readonly ITreatmentCostService treatmentCostService;

        /// <summary>
        /// Receives a clone of the model built in ApplyButtonAsync, once per successful apply.
        /// </summary>
        private readonly Action<AverageFiltersModel> filtersResponse;

        /// <summary>
        /// Supplies the member and address lists that UpdateSelectedMember searches to find a
        /// member's mailing zip, county, city and state.
        /// </summary>
        private readonly RetriveAddressInfoResponseModel addressInfoResponseModel;

        /// <summary>
        /// Copied from the request in Init and passed through unchanged into the applied model.
        /// </summary>
        private string treatmentId;

        private string zipCode;

        /// <summary>
        /// Init reads this heavily, so it must be set before Init runs.
        /// ResetPreferredLocationSubItems also reads its DomesticNetworksOriginalList on every
        /// rebuild.
        /// </summary>
        private AverageFiltersModel filtersRequest;

        private CheckBoxViewModel allProvidersAndPlacesFilter;

        private CheckBoxViewModel providersFilter;

        private CheckBoxViewModel placesFilter;

        private CheckBoxViewModel preferredLocation;

        private CheckBoxViewModel enhancedPrimaryCare;

        private List<CheckBoxViewModel> preferredLocationSubItemsList;

        /// <summary>
        /// The list the screen works on. Its contents change whenever the providers/places mode
        /// changes.
        /// </summary>
        private ExpandableListViewModel domesticNetworks;

        /// <summary>
        /// Assigned only when the request carries one, and handed back unchanged on apply. Sub-item
        /// rebuilds read the request's copy instead of this property.
        /// </summary>
        private ExpandableListViewModel domesticNetworksOriginalList;

        private ExpandableListViewModel specialtiesViewModel;

        private ExpandableListViewModel placesViewModel;

        private List<string> countiesList;

        /// <summary>
        /// Parallel to TargetDistanceString. SelectedTargetDistanceIndex indexes both lists, so
        /// they must keep the same order and length.
        /// </summary>
        private List<int> targetDistance;

        private List<string> targetDistanceString;

        /// <summary>
        /// An index into CountiesList. ApplyButtonAsync splits the entry at this index into county,
        /// city and state.
        /// </summary>
        private int selectedCountyIndex;

        private int selectedTargetDistanceIndex;

        private bool isCountyPickerEnabled;

        private string title;

        /// <summary>
        /// Both names are matched against CheckBoxViewModel.Name to tell whether EPC or Preferred
        /// Location is currently in DomesticNetworks.ItemsList.
        /// </summary>
        private const string PrefferedLocationName = "Preferred Location";

        private const string EnhancedPrimaryCareName = "Enhanced Primary Care (EPC)";

        private List<MemberViewModel> membersList;

        private bool isProvidersVisibility;

        private bool isPlacesVisibility;

        private string filterByProvider;

        private bool zipCodeHasError;

        private bool filterByProviderHasError;

        private bool hasPrivacyRestriction;

        /// <summary>
        /// While true, rebuilding the sub-items keeps their saved selections. Init's
        /// ResetNetworksList(true) turns it off, and every later rebuild clears them.
        /// </summary>
        private bool firstRun = true;

        public TreatmentCostFiltersViewModel(
            INavigation navigation,
            ITreatmentCostService treatmentCostService,
            AverageFiltersModel filtersRequest,
            Action<AverageFiltersModel> filtersResponse,
            RetriveAddressInfoResponseModel addressInfoResponseModel)
        {
            this.navigation = navigation;
            this.treatmentCostService = treatmentCostService;
            this.filtersResponse = filtersResponse;
            this.addressInfoResponseModel = addressInfoResponseModel;

            // The title text comes from the dictionary provider and is not hard-coded.
            Title = this.DictionaryProvider["averageCost.filters.title"];

            // The command only wraps ApplyButtonAsync. All validation happens inside that method.
            ApplyButtonCommand = new RelayCommand(async () => await ApplyButtonAsync());

            // This must come before Init, because Init reads FiltersRequest.AddressInfo,
            // TreatmentId and the saved filter objects.
            FiltersRequest = filtersRequest;

            Init();

            // Call this after the constructor returns so that the UI renders in the meantime
            Device.BeginInvokeOnMainThread(async () => await SetRequestedData(filtersRequest));
        }

        public AverageFiltersModel FiltersRequest
        {
            get => filtersRequest;
            set
            {
                // For a reference type without its own equality, this skips only when the same
                // instance is assigned again.
                if (Equals(filtersRequest, value))
                {
                    return;
                }

                filtersRequest = value;
                OnPropertyChanged();
            }
        }

        public RelayCommand ApplyButtonCommand { get; }

        public CheckBoxViewModel AllProvidersAndPlacesFilter
        {
            get => allProvidersAndPlacesFilter;
            set
            {
                if (Equals(allProvidersAndPlacesFilter, value))
                {
                    return;
                }

                allProvidersAndPlacesFilter = value;
                OnPropertyChanged();
            }
        }

        public CheckBoxViewModel ProvidersFilter
        {
            get => providersFilter;
            set
            {
                if (Equals(providersFilter, value))
                {
                    return;
                }

                providersFilter = value;
                OnPropertyChanged();
            }
        }

        public CheckBoxViewModel PlacesFilter
        {
            get => placesFilter;
            set
            {
                if (Equals(placesFilter, value))
                {
                    return;
                }

                placesFilter = value;
                OnPropertyChanged();
            }
        }

        public CheckBoxViewModel PreferredLocation
        {
            get => preferredLocation;
            set
            {
                if (Equals(preferredLocation, value))
                {
                    return;
                }

                preferredLocation = value;
                OnPropertyChanged();
            }
        }

        public CheckBoxViewModel EnhancedPrimaryCare
        {
            get => enhancedPrimaryCare;
            set
            {
                if (Equals(enhancedPrimaryCare, value))
                {
                    return;
                }

                enhancedPrimaryCare = value;
                OnPropertyChanged();
            }
        }

        public List<CheckBoxViewModel> PreferredLocationSubItemsList
        {
            get => preferredLocationSubItemsList;
            set
            {
                if (Equals(preferredLocationSubItemsList, value))
                {
                    return;
                }

                preferredLocationSubItemsList = value;
                OnPropertyChanged();
            }
        }

        public ExpandableListViewModel DomesticNetworks
        {
            get => domesticNetworks;
            set
            {
                if (Equals(domesticNetworks, value))
                {
                    return;
                }

                domesticNetworks = value;
                OnPropertyChanged();
            }
        }

        public ExpandableListViewModel DomesticNetworksOriginalList
        {
            get => domesticNetworksOriginalList;
            set
            {
                if (Equals(domesticNetworksOriginalList, value))
                {
                    return;
                }

                domesticNetworksOriginalList = value;
                OnPropertyChanged();
            }
        }

        public ExpandableListViewModel SpecialtiesViewModel
        {
            get => specialtiesViewModel;
            set
            {
                if (Equals(specialtiesViewModel, value))
                {
                    return;
                }

                specialtiesViewModel = value;
                OnPropertyChanged();
            }
        }

        public ExpandableListViewModel PlacesViewModel
        {
            get => placesViewModel;
            set
            {
                if (Equals(placesViewModel, value))
                {
                    return;
                }

                placesViewModel = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// List&lt;T&gt; does not override Equals, so this check passes only for the same list
        /// instance. Assigning a new list always raises a notification.
        /// </summary>
        public List<string> CountiesList
        {
            get => countiesList;

            set
            {
                if (Equals(countiesList, value))
                {
                    return;
                }

                countiesList = value;
                OnPropertyChanged();
            }
        }

        public List<int> TargetDistance
        {
            get => targetDistance;

            set
            {
                if (Equals(targetDistance, value))
                {
                    return;
                }

                targetDistance = value;
                OnPropertyChanged();
            }
        }

        public List<string> TargetDistanceString
        {
            get => targetDistanceString;

            set
            {
                if (Equals(targetDistanceString, value))
                {
                    return;
                }

                targetDistanceString = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// This setter has no equality check, so assigning the current index still raises a
        /// notification. GetStatesByZipAsync uses that to re-push 0 after replacing the list.
        /// </summary>
        public int SelectedCountyIndex
        {
            get => selectedCountyIndex;
            set
            {
                selectedCountyIndex = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Like SelectedCountyIndex, this notifies on every assignment. SetRequestedData sets it
        /// once after the constructor returns.
        /// </summary>
        public int SelectedTargetDistanceIndex
        {
            get => selectedTargetDistanceIndex;
            set
            {
                selectedTargetDistanceIndex = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Stays false when there is only one county entry or a no-results entry, so the picker
        /// cannot be changed in those cases.
        /// </summary>
        public bool IsCountyPickerEnabled
        {
            get => isCountyPickerEnabled;

            set
            {
                if (isCountyPickerEnabled == value)
                {
                    return;
                }

                isCountyPickerEnabled = value;
                OnPropertyChanged();
            }
        }

        public string Title
        {
            get => title;
            set
            {
                if (string.Equals(title, value, StringComparison.Ordinal))
                {
                    return;
                }

                title = value;
                OnPropertyChanged();
            }
        }

        public List<MemberViewModel> MembersList
        {
            get => membersList;

            set
            {
                if (Equals(membersList, value))
                {
                    return;
                }

                membersList = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Together with IsPlacesVisibility this gives three states: both true for all, providers
        /// only, or places only. ResetNetworksList and ApplyButtonAsync read this pair.
        /// </summary>
        public bool IsProvidersVisibility
        {
            get => isProvidersVisibility;

            set
            {
                if (isProvidersVisibility == value)
                {
                    return;
                }

                isProvidersVisibility = value;
                OnPropertyChanged();
            }
        }

        public bool IsPlacesVisibility
        {
            get => isPlacesVisibility;

            set
            {
                if (isPlacesVisibility == value)
                {
                    return;
                }

                isPlacesVisibility = value;
                OnPropertyChanged();
            }
        }

        public string ZipCode
        {
            get => zipCode;

            set
            {
                if (string.Equals(zipCode, value, StringComparison.Ordinal))
                {
                    return;
                }

                zipCode = value;
                OnPropertyChanged();
            }
        }

        public string FilterByProvider
        {
            get => filterByProvider;

            set
            {
                if (string.Equals(filterByProvider, value, StringComparison.Ordinal))
                {
                    return;
                }

                filterByProvider = value;
                OnPropertyChanged();
            }
        }

        public bool ZipCodeHasError
        {
            get => zipCodeHasError;

            set
            {
                if (zipCodeHasError == value)
                {
                    return;
                }

                zipCodeHasError = value;
                OnPropertyChanged();
            }
        }

        public bool FilterByProviderHasError
        {
            get => filterByProviderHasError;

            set
            {
                if (filterByProviderHasError == value)
                {
                    return;
                }

                filterByProviderHasError = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Holds the inverse of the selected member's Privacy flag and is set in
        /// UpdateSelectedMember.
        /// </summary>
        public bool HasPrivacyRestriction
        {
            get => hasPrivacyRestriction;

            set
            {
                if (hasPrivacyRestriction == value)
                {
                    return;
                }

                hasPrivacyRestriction = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The error flag is cleared first and then set again only for a zip shorter than 5
        /// characters. For example, "1234" has length 4, so ShowNoResultsFound runs. A 5-character
        /// value passes here without a check on its characters.
        /// </summary>
        public void ValidateZipCode()
        {
            ZipCodeHasError = false;

            if (ZipCode.Length < 5)
            {
                ShowNoResultsFound();
            }
        }

        /// <summary>
        /// Only a trimmed length of exactly 1 counts as an error. For example, " a " trims to "a"
        /// and sets the flag, while "" or "ab" clears it. A null value leaves the flag as it was.
        /// </summary>
        public void ValidateFilterByProvider()
        {
            try
            {
                if (FilterByProvider != null)
                {
                    int length = FilterByProvider.Trim().Length;
                    FilterByProviderHasError = length < 2 && length != 0;
                }
            }
            catch (Exception e)
            {
                ErrorHandlerService.ShowExceptionStackTrace(e);
            }
        }

        /// <summary>
        /// Fills CountiesList for the current ZipCode. A non-OK status or an empty result shows the
        /// no-results entry. One entry locks the picker. Several entries unlock it. Each success
        /// path selects index 0.
        /// </summary>
        public async Task GetStatesByZipAsync()
        {
            try
            {
                // This call runs every time, with no check of the zip's length first. Any
                // exception is caught below.
                var response = await treatmentCostService.GetReferenceByZipCode(ZipCode);
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    if (response.CountyCityStateList.Count == 0)
                    {
                        ShowNoResultsFound();
                        return;
                    }

                    if (response.CountyCityStateList.Count == 1)
                    {
                        IsCountyPickerEnabled = false;
                        CountiesList = response.CountyCityStateList.ToList();
                        // The index is set only after a 250 ms pause following the list
                        // replacement. The explicit notification on the next line repeats the one
                        // the setter already raises.
                        await Task.Delay(250);
                        SelectedCountyIndex = 0;
                        OnPropertyChanged(nameof(SelectedCountyIndex));
                        return;
                    }

                    IsCountyPickerEnabled = true;
                    CountiesList = response.CountyCityStateList.ToList();
                    await Task.Delay(250);
                    SelectedCountyIndex = 0;
                    OnPropertyChanged(nameof(SelectedCountyIndex));
                    return;
                }

                ShowNoResultsFound();
            }
            catch (Exception)
            {
                // A thrown exception marks the data unavailable and also sets the zip error, so
                // Apply is blocked.
                DataIsUnavailable = true;
                ShowNoResultsFound();
            }
        }

        /// <summary>
        /// Marks one member as selected. If no member has the given MemeCk, the index is -1, every
        /// member is deselected and nothing else changes. For the match, it copies the privacy flag
        /// and finds the member's mail address. It then sets ZipCode from the override when that is
        /// non-blank, otherwise from the address, and awaits SetState to reload counties.
        /// </summary>
        public async Task UpdateSelectedMember(string selectedMemeCk, string forceOverrideZipCode = null)
        {
            // The member is found here through Model.MemeCk, while the address lookup below
            // compares MembersList[i].MemeCk.
            var selectedUser = MembersList.FirstOrDefault(m => m.Model.MemeCk == selectedMemeCk);
            var selectedIndex = MembersList.IndexOf(selectedUser);

            for (var i = 0; i < MembersList.Count; i++)
            {
                MembersList[i].IsSelected = i == selectedIndex;
                if (i == selectedIndex)
                {
                    HasPrivacyRestriction = !MembersList[i].Privacy;
                    var user = addressInfoResponseModel.MemberList.FirstOrDefault(m => m.MemeCk == MembersList[i].MemeCk);
                    if (user != null)
                    {
                        // An address is picked by matching its AddressType to the member's
                        // MailAddressType. When no such address exists, ZipCode and the county
                        // list stay as they were.
                        var address = addressInfoResponseModel.AddressList.FirstOrDefault(a => a.AddressType == user.MailAddressType);
                        if (address != null)
                        {
                            ZipCode = string.IsNullOrWhiteSpace(forceOverrideZipCode) ? address.Zip : forceOverrideZipCode;
                            await SetState(address.County, address.City, address.State);
                        }
                        else
                        {
                            System.Diagnostics.Debugger.Break();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds all screen state from FiltersRequest. That covers the distance choices, the
        /// member list, the zip and treatment id, the domestic network list with the EPC and
        /// Preferred Location boxes, the specialties and places lists, and the three mode
        /// checkboxes. It ends with the first network rebuild.
        /// </summary>
        private void Init()
        {
            firstRun = true;

            CountiesList = new List<string>();
            // This gives six choices, shown as "1 mi" through "150 mi". SetRequestedData falls
            // back to the index of 25 when no distance was saved.
            TargetDistance = new List<int>() { 1, 5, 25, 50, 100, 150 };
            TargetDistanceString = new List<string>();
            TargetDistance.ForEach(t => TargetDistanceString.Add($"{t} mi"));

            // Members are wrapped unselected and sorted by first name. The saved member is
            // selected later, in SetRequestedData.
            MembersList = UserProvider.Current.ExtendedProfile.CoreEligibility.Members
                .Select(m => new MemberViewModel(m, false))
                .OrderBy(m => m.GetFName)
                .ToList();

            ZipCode = FiltersRequest.AddressInfo.Zip;
            treatmentId = FiltersRequest.TreatmentId;

            var initialDomesticNetworksList = new List<CheckBoxViewModel>();
            if (FiltersRequest.DomesticNetworksOriginalList != null)
            {
                initialDomesticNetworksList.AddRange(FiltersRequest.DomesticNetworksOriginalList.ItemsList.Where(dn => !dn.IsSubitem));
            }

            // Each box's Index is where it is reinserted later. For example, with 3 top-level
            // networks EPC gets 3 and Preferred Location gets 4, giving the order n0, n1, n2, EPC,
            // Preferred Location.
            CreateEnhancedPrimaryCare(initialDomesticNetworksList.Count);
            CreatePreferredLocation(initialDomesticNetworksList.Count + 1);

            initialDomesticNetworksList.Add(EnhancedPrimaryCare);
            initialDomesticNetworksList.Add(PreferredLocation);

            if (FiltersRequest.DomesticNetworksOriginalList != null)
            {
                DomesticNetworksOriginalList = FiltersRequest.DomesticNetworksOriginalList;
            }

            DomesticNetworks = new ExpandableListViewModel(
                items: initialDomesticNetworksList,
                initialItemsCount: 7);

            // Selection is copied by name from the previously applied list. Any item whose name is
            // absent from it is dropped. For example, EPC is dropped if it had been removed in
            // places mode, and ResetNetworksList later puts it back at its Index when providers
            // are visible.
            if (FiltersRequest.DomesticNetworks != null)
            {
                var removeList = new List<CheckBoxViewModel>();
                foreach (var item in DomesticNetworks.ItemsList)
                {
                    var exists = false;
                    foreach (var domesticNetwork in FiltersRequest.DomesticNetworks.ItemsList)
                    {
                        if (item.Name == domesticNetwork.Name)
                        {
                            exists = true;
                            item.IsSelected = domesticNetwork.IsSelected;
                        }
                    }

                    if (!exists)
                    {
                        removeList.Add(item);
                    }
                }

                // Removal is collected into a separate list first, so ItemsList is not changed
                // while it is being enumerated.
                removeList.ForEach(i => DomesticNetworks.ItemsList.Remove(i));
            }

            FilterByProvider = FiltersRequest.Name;

            if (FiltersRequest.SpecialtiesViewModel != null)
            {
                SpecialtiesViewModel = FiltersRequest.SpecialtiesViewModel;
                // Picking a specialty switches to providers mode. Clearing one falls back to all
                // filters once neither a specialty nor EPC remains selected.
                SpecialtiesViewModel.AddSelectedClickActionToAllItems(ShowProviders);
                SpecialtiesViewModel.AddDeselectedClickActionToAllItems(ShowAllFiltersIfNoSpecialtiesSelected);
            }

            if (FiltersRequest.PlacesViewModel != null)
            {
                PlacesViewModel = FiltersRequest.PlacesViewModel;
                // Picking a place switches to places mode. Clearing one falls back to all filters
                // once no place, Preferred Location or sub-item is selected.
                PlacesViewModel.AddSelectedClickActionToAllItems(ShowPlaces);
                PlacesViewModel.AddDeselectedClickActionToAllItems(ShowAllFiltersIfNoPlacesSelected);
            }

            // If any of the three saved mode boxes is missing, all three are created new.
            // ShowAllFilters is attached to the All Providers & Places box, and its select command
            // runs at once.
            if (FiltersRequest.AllProvidersAndPlacesFilter == null ||
                FiltersRequest.ProvidersFilter == null ||
                FiltersRequest.PlacesFilter == null)
            {
                AllProvidersAndPlacesFilter = new CheckBoxViewModel("All Providers & Places", null, ShowAllFilters);
                ProvidersFilter = new CheckBoxViewModel("Providers", null, ShowProviders);
                PlacesFilter = new CheckBoxViewModel("Place", null, ShowPlaces);
                AllProvidersAndPlacesFilter.SelectCommand?.Execute(null);
            }
            else
            {
                // The saved box objects are reused, but their click actions are reassigned, so
                // taps call this instance's ShowAllFilters, ShowProviders and ShowPlaces.
                AllProvidersAndPlacesFilter = FiltersRequest.AllProvidersAndPlacesFilter;
                AllProvidersAndPlacesFilter.SelectedClickAction = ShowAllFilters;

                ProvidersFilter = FiltersRequest.ProvidersFilter;
                ProvidersFilter.SelectedClickAction = ShowProviders;

                PlacesFilter = FiltersRequest.PlacesFilter;
                PlacesFilter.SelectedClickAction = ShowPlaces;

                // Each saved selection is cleared and then its select command is executed. The
                // command, not a direct flag write, restores it together with its attached click
                // action.
                if (AllProvidersAndPlacesFilter.IsSelected)
                {
                    AllProvidersAndPlacesFilter.IsSelected = false;
                    AllProvidersAndPlacesFilter.SelectCommand.Execute(null);
                }

                if (ProvidersFilter.IsSelected)
                {
                    ProvidersFilter.IsSelected = false;
                    ProvidersFilter.SelectCommand.Execute(null);
                }

                if (PlacesFilter.IsSelected)
                {
                    PlacesFilter.IsSelected = false;
                    PlacesFilter.SelectCommand.Execute(null);
                }

                if (FiltersRequest.PreferredLocationIsSelected)
                {
                    PreferredLocation.IsSelected = false;
                    PreferredLocation.SelectCommand.Execute(null);
                }

                if (FiltersRequest.EpcIsSelected)
                {
                    EnhancedPrimaryCare.IsSelected = false;
                    EnhancedPrimaryCare.SelectCommand.Execute(null);
                }

                // Only items in VisibleList are replayed this way. Selected items outside that
                // list keep their flag without their action running.
                foreach (var specialty in SpecialtiesViewModel.VisibleList)
                {
                    if (specialty.IsSelected)
                    {
                        specialty.IsSelected = false;
                        specialty.SelectCommand.Execute(null);
                    }
                }

                foreach(var place in PlacesViewModel.VisibleList)
                {
                    if (place.IsSelected)
                    {
                        place.IsSelected = false;
                        place.SelectCommand.Execute(null);
                    }
                }
            }

            // Passing true ends firstRun after this rebuild. Saved sub-item selections survive
            // this pass and are cleared by any later mode change.
            ResetNetworksList(true);
        }

        /// <summary>
        /// Selecting Preferred Location selects every sub-item now in DomesticNetworks. Deselecting
        /// it clears them all.
        /// </summary>
        private void CreatePreferredLocation(int index)
        {
            PreferredLocation = new CheckBoxViewModel(
                text: PrefferedLocationName,
                selectedClickAction: SelectAllPreferredLocations,
                deselectedClickAction: DeselectAllPreferredLocations)
            { Index = index };
        }

        /// <summary>
        /// Selecting EPC switches the screen to providers mode. Deselecting it falls back to all
        /// filters only if no specialty is selected.
        /// </summary>
        private void CreateEnhancedPrimaryCare(int index)
        {
            EnhancedPrimaryCare = new CheckBoxViewModel(
                text: EnhancedPrimaryCareName,
                selectedClickAction: ShowProviders,
                deselectedClickAction: ShowAllFiltersIfNoSpecialtiesSelected)
            { Index = index };
        }

        /// <summary>
        /// Builds the outgoing filter model from the screen state, passes a clone to
        /// filtersResponse, logs the event and pops the page. When either input error flag is set,
        /// it shows the invalid-data tooltip and returns without sending anything.
        /// </summary>
        private async Task ApplyButtonAsync()
        {
            if (ZipCodeHasError || FilterByProviderHasError)
            {
                await NavigationHelper.OpenModal(new DescriptionTooltip(
                    DictionaryProvider["averageCost.filters.invalidData"], null, "CLOSE"));

                return;
            }

            var averageFiltersModel = new AverageFiltersModel
            {
                AddressInfo = new AddressInfo
                {
                    Zip = ZipCode,
                },
                TargetDistanceInMiles = TargetDistance[SelectedTargetDistanceIndex],
                TreatmentId = treatmentId,
                EpcIsSelected = EnhancedPrimaryCare.IsSelected,
                PreferredLocationIsSelected = PreferredLocation.IsSelected
            };

            try
            {
                // A county entry has the form "County, City, State". For example, "Lake,
                // Springfield, IL" becomes "Lake", "Springfield" and "IL". An entry with fewer
                // than three comma-separated parts throws inside the empty catch. Any part
                // assigned before the throw, such as County, stays set.
                if (CountiesList.Any() && SelectedCountyIndex >= 0)
                {
                    var splitedCountyData = CountiesList[SelectedCountyIndex].Split(',');
                    averageFiltersModel.AddressInfo.County = splitedCountyData[0].Trim();
                    averageFiltersModel.AddressInfo.City = splitedCountyData[1].Trim();
                    averageFiltersModel.AddressInfo.State = splitedCountyData[2].Trim();
                }
            }
            catch (Exception)
            {
            }

            // The last selected member wins. UpdateSelectedMember leaves at most one selected.
            foreach (var member in MembersList)
            {
                if (member.IsSelected)
                {
                    averageFiltersModel.MemeCk = member.MemeCk;
                }
            }

            // The specialties list is used whenever providers are visible, including all mode.
            // Otherwise the places list is used.
            var filterListViewModel = IsProvidersVisibility ? SpecialtiesViewModel : PlacesViewModel;

            if (filterListViewModel != null)
            {
                averageFiltersModel.Specialty = filterListViewModel.GetSelectedItems();
            }

            // Both lists visible sends an empty EntityCode list. Providers only sends "P". Any
            // other case, including places only, sends "F".
            if (IsProvidersVisibility && IsPlacesVisibility)
            {
                averageFiltersModel.EntityCode = new List<string>();
            }
            else if (IsProvidersVisibility)
            {
                averageFiltersModel.EntityCode = new List<string>() { "P" };
            }
            else
            {
                averageFiltersModel.EntityCode = new List<string>() { "F" };
            }

            // A non-blank provider name also sets Type to "P". A blank name leaves both Name and
            // Type unset.
            if (!string.IsNullOrWhiteSpace(FilterByProvider))
            {
                averageFiltersModel.Name = FilterByProvider;
                averageFiltersModel.Type = "P";
            }

            // Only selected top-level entries with non-blank AdditionalInfo count, so sub-items
            // are excluded here and collected separately below.
            averageFiltersModel.SelectedDomesticNetwork = DomesticNetworks
                .ItemsList
                .Where(n => n.IsSelected && !n.IsSubitem && !string.IsNullOrWhiteSpace(n.AdditionalInfo))
                .Select(s => s.AdditionalInfo);

            List<CheckBoxViewModel> selectedPreferredLocations = PreferredLocationSubItemsList.Where(item => item.IsSelected).ToList();

            List<string> finalNetworkSelections = new List<string>();
            // "EPC" is added only in a mode where providers are visible.
            if (IsProvidersVisibility && EnhancedPrimaryCare.IsSelected)
            {
                finalNetworkSelections.Add("EPC");
            }

            if (selectedPreferredLocations.Count > 0)
            {
                foreach (var item in selectedPreferredLocations)
                {
                    // Each sub-item's AdditionalInfo is a '|'-separated list of codes. Codes
                    // containing PROVTYP are kept when providers are visible, and codes containing
                    // FSERV when places are visible. Duplicates are skipped. For example,
                    // "PROVTYP1|FSERV2" in all mode adds both, and in providers mode only
                    // PROVTYP1.
                    var codes = item.AdditionalInfo.Split('|');

                    foreach (var code in codes)
                    {
                        if (IsProvidersVisibility && code.Contains("PROVTYP") || IsPlacesVisibility && code.Contains("FSERV"))
                        {
                            if (!finalNetworkSelections.Contains(code))
                            {
                                finalNetworkSelections.Add(code);
                            }
                        }
                    }
                }
            }

            // An empty selection is sent as null, not as an empty list.
            averageFiltersModel.SelectedNetwork = finalNetworkSelections.Count > 0 ? finalNetworkSelections : null;

            // Only networks, domestic networks, a provider name or selected specialties mark
            // filters as applied. Distance, zip and member alone do not.
            if (averageFiltersModel.SelectedNetwork != null && averageFiltersModel.SelectedNetwork.Any() ||
                averageFiltersModel.SelectedDomesticNetwork != null && averageFiltersModel.SelectedDomesticNetwork.Any() ||
                !string.IsNullOrEmpty(FilterByProvider) ||
                averageFiltersModel.Specialty != null && averageFiltersModel.Specialty.Any())
            {
                averageFiltersModel.IsFiltersApplied = true;
            }

            // The live checkbox and list objects travel with the result, so the next Init can
            // rebuild this screen from them.
            averageFiltersModel.AllProvidersAndPlacesFilter = AllProvidersAndPlacesFilter;
            averageFiltersModel.ProvidersFilter = ProvidersFilter;
            averageFiltersModel.PlacesFilter = PlacesFilter;
            averageFiltersModel.DomesticNetworks = DomesticNetworks;
            averageFiltersModel.DomesticNetworksOriginalList = DomesticNetworksOriginalList;
            averageFiltersModel.SpecialtiesViewModel = SpecialtiesViewModel;
            averageFiltersModel.PlacesViewModel = PlacesViewModel;

            filtersResponse((AverageFiltersModel)averageFiltersModel.Clone());
            AnalyticProvider.Current.LogEvent("apply_medical_cost_filters_submit");
            await navigation.PopAsync();
        }

        /// <summary>
        /// Reloads counties for ZipCode and then selects the entry equal to "county, city, state"
        /// joined with ", ", the same form ApplyButtonAsync splits. If no entry matches, the index
        /// stays at 0, as set by the lookup. IsBusy is true for the whole call.
        /// </summary>
        private async Task SetState(string county, string city, string state)
        {
            IsBusy = true;
            await GetStatesByZipAsync();

            var composite = string.Join(", ", county, city, state);
            var index = CountiesList.IndexOf(composite);
            if (index >= 0)
            {
                SelectedCountyIndex = index;
            }

            IsBusy = false;
        }

        /// <summary>
        /// Replaces the counties with a single message entry, or "" when the dictionary has none,
        /// and locks the picker. Setting ZipCodeHasError also blocks ApplyButtonAsync.
        /// </summary>
        private void ShowNoResultsFound()
        {
            IsCountyPickerEnabled = false;
            CountiesList = new List<string>
            {
                DictionaryProvider["averageCost.filters.noResultsFound"] ?? ""
            };
            SelectedCountyIndex = 0;
            ZipCodeHasError = true;
        }

        /// <summary>
        /// Runs on the UI thread once the constructor has returned. It restores the saved distance,
        /// or 25 mi when none was saved. A saved distance not in TargetDistance leaves the current
        /// index as it is.
        /// </summary>
        private async Task SetRequestedData(AverageFiltersModel filtersRequest)
        {
            if (filtersRequest.TargetDistanceInMiles > 0)
            {
                var index = TargetDistance.IndexOf(filtersRequest.TargetDistanceInMiles);
                if (index != -1)
                {
                    SelectedTargetDistanceIndex = index;
                }
            }
            else
            {
                var index = TargetDistance.IndexOf(25);
                if (index != -1)
                {
                    SelectedTargetDistanceIndex = index;
                }
            }

            // The saved zip is passed as the override, so it wins over the member's mailing zip.
            // The mailing zip is used only when the saved zip is blank.
            await UpdateSelectedMember(filtersRequest.MemeCk, filtersRequest.AddressInfo.Zip);
        }

        /// <summary>
        /// Runs when a specialty or EPC is deselected. A null specialties list counts as having
        /// nothing selected.
        /// </summary>
        private void ShowAllFiltersIfNoSpecialtiesSelected()
        {
            if (!(SpecialtiesViewModel?.GetSelectedItems().Any() ?? false) && !EnhancedPrimaryCare.IsSelected)
            {
                ShowAllFilters();
            }
        }

        /// <summary>
        /// Falls back to all filters only when no place, no Preferred Location and no sub-item in
        /// DomesticNetworks is selected.
        /// </summary>
        private void ShowAllFiltersIfNoPlacesSelected()
        {
            if (!PlacesViewModel.GetSelectedItems().Any() && !PreferredLocation.IsSelected)
            {
                if (DomesticNetworks.ItemsList.Where(dn => dn.IsSubitem).All(n => !n.IsSelected))
                {
                    ShowAllFilters();
                }
            }
        }

        /// <summary>
        /// Shows both lists and clears EPC, specialties and places. The visibility flags must be
        /// set before ResetNetworksList, because it reads IsProvidersVisibility to decide whether
        /// EPC stays.
        /// </summary>
        private void ShowAllFilters()
        {
            AllProvidersAndPlacesFilter.IsSelected = true;
            ProvidersFilter.IsSelected = false;
            PlacesFilter.IsSelected = false;
            IsProvidersVisibility = true;
            IsPlacesVisibility = true;
            EnhancedPrimaryCare.IsSelected = false;
            SpecialtiesViewModel?.ClearSelection();
            PlacesViewModel?.ClearSelection();
            ResetNetworksList();
        }

        /// <summary>
        /// Keeps specialties and EPC but clears any place selection. The network rebuild then keeps
        /// only PROVTYP sub-items.
        /// </summary>
        private void ShowProviders()
        {
            AllProvidersAndPlacesFilter.IsSelected = false;
            ProvidersFilter.IsSelected = true;
            PlacesFilter.IsSelected = false;
            IsProvidersVisibility = true;
            IsPlacesVisibility = false;
            PlacesViewModel?.ClearSelection();
            ResetNetworksList();
        }

        /// <summary>
        /// Clears EPC, specialties and the provider name text. With providers hidden, the rebuild
        /// removes EPC and keeps only FSERV sub-items.
        /// </summary>
        private void ShowPlaces()
        {
            AllProvidersAndPlacesFilter.IsSelected = false;
            ProvidersFilter.IsSelected = false;
            PlacesFilter.IsSelected = true;
            IsProvidersVisibility = false;
            IsPlacesVisibility = true;
            EnhancedPrimaryCare.IsSelected = false;
            SpecialtiesViewModel?.ClearSelection();
            ResetNetworksList();
            FilterByProvider = string.Empty;
        }

        /// <summary>
        /// Attached to every sub-item for both select and deselect, to keep Preferred Location in
        /// step. Any unselected sub-item clears it, and all selected sets it. For example, with
        /// three sub-items, selecting the last unselected one sets Preferred Location. With no
        /// sub-items at all, All returns true, so Preferred Location becomes selected.
        /// </summary>
        private void SelectDomesticNetworksSubItems()
        {
            IEnumerable<CheckBoxViewModel> subItems = DomesticNetworks.ItemsList.Where(dn => dn.IsSubitem);
            bool allSelected = subItems.All(d => d.IsSelected);

            if (PreferredLocation.IsSelected && !allSelected)
            {
               PreferredLocation.IsSelected = false;
            }
            else if (!PreferredLocation.IsSelected && allSelected)
            {
                PreferredLocation.IsSelected = true;
                SelectAllPreferredLocations();
            }
        }

        /// <summary>
        /// Puts EPC back at its Index when providers are visible and it is missing. Otherwise EPC
        /// is deselected and removed. Preferred Location is reinserted whenever it is missing. The
        /// sub-items are then rebuilt.
        /// </summary>
        private void ResetNetworksList(bool setFirstRun = false)
        {
            if(IsProvidersVisibility)
            {
                if (DomesticNetworks.ItemsList.FirstOrDefault(i => i.Name == EnhancedPrimaryCareName) == null)
                {
                    DomesticNetworks.ItemsList.Insert(EnhancedPrimaryCare.Index, EnhancedPrimaryCare);
                }
            }
            else
            {
                EnhancedPrimaryCare.IsSelected = false;
                DomesticNetworks.ItemsList.Remove(EnhancedPrimaryCare);
            }

            if (DomesticNetworks.ItemsList.FirstOrDefault(i => i.Name == PrefferedLocationName) == null)
            {
                DomesticNetworks.ItemsList.Insert(PreferredLocation.Index, PreferredLocation);
            }

            ResetPreferredLocationSubItems(setFirstRun);
        }

        /// <summary>
        /// Appends the current sub-items to the end of DomesticNetworks.ItemsList, with no check
        /// for ones already there.
        /// </summary>
        private void AddPreferredLocationSubItems()
        {
            if (PreferredLocationSubItemsList != null)
            {
                foreach (var item in PreferredLocationSubItemsList)
                {
                    DomesticNetworks.ItemsList.Add(item);
                }
            }
        }

        /// <summary>
        /// Removes the current sub-items from DomesticNetworks.ItemsList and leaves
        /// PreferredLocationSubItemsList unchanged.
        /// </summary>
        private void RemovePreferredLocationSubItems()
        {
            if (PreferredLocationSubItemsList != null)
            {
                foreach (var item in PreferredLocationSubItemsList)
                {
                    DomesticNetworks.ItemsList.Remove(item);
                }
            }
        }

        /// <summary>
        /// Replaces the sub-items shown under Preferred Location. The old ones are removed, and
        /// sub-items matching the visible mode are taken from the request's original list, sorted
        /// by name. They get the sync action and indexes starting after Preferred Location, and are
        /// appended at the end of the list. This requires the request's
        /// DomesticNetworksOriginalList and each sub-item's AdditionalInfo to be non-null.
        /// </summary>
        private void ResetPreferredLocationSubItems(bool setFirstRun = false)
        {
            if (PreferredLocationSubItemsList != null)
            {
                foreach (var item in PreferredLocationSubItemsList)
                {
                    DomesticNetworks.ItemsList.Remove(item);
                }
            }

            PreferredLocationSubItemsList = new List<CheckBoxViewModel>();

            // For example, with Preferred Location at index 4, the kept sub-items get 5, 6 and so
            // on. Placement is still by appending, not by these indexes.
            var index = PreferredLocation.Index + 1;
            foreach (var item in FiltersRequest.DomesticNetworksOriginalList.ItemsList
                .Where(dn => dn.IsSubitem)
                .OrderBy(d => d.Name))
            {
                // In all mode, a sub-item is kept if its AdditionalInfo contains either PROVTYP or
                // FSERV.
                if (IsProvidersVisibility && item.AdditionalInfo.Contains("PROVTYP")
                    || IsPlacesVisibility && item.AdditionalInfo.Contains("FSERV"))
                {
                    item.SelectedClickAction = SelectDomesticNetworksSubItems;
                    item.DeselectedClickAction = SelectDomesticNetworksSubItems;
                    item.Index = index++;

                    // After the first run, every kept sub-item and Preferred Location itself are
                    // deselected, so a mode change starts with no sub-item selection.
                    if (!firstRun)
                    {
                        item.IsSelected = false;
                    }

                    PreferredLocationSubItemsList.Add(item);
                }
            }

            if (!firstRun)
            {
                PreferredLocation.IsSelected = false;
            }

            if (setFirstRun)
            {
                firstRun = false;
            }

            PreferredLocationSubItemsList = PreferredLocationSubItemsList.OrderBy(l => l.Name).ToList();

            foreach (var item in PreferredLocationSubItemsList)
            {
                DomesticNetworks.ItemsList.Add(item);
            }
        }

        /// <summary>
        /// Selects only the sub-items currently in DomesticNetworks, which is the subset matching
        /// the visible mode.
        /// </summary>
        private void SelectAllPreferredLocations()
        {
            DomesticNetworks.ItemsList
                .Where(dn => dn.IsSubitem)
                .ForEach(subitem => subitem.IsSelected = true);
        }

        /// <summary>
        /// Clears Preferred Location and every sub-item now in DomesticNetworks. It leaves
        /// top-level networks and EPC untouched.
        /// </summary>
        private void DeselectAllPreferredLocations()
        {
            if (PreferredLocation.IsSelected)
            {
                PreferredLocation.IsSelected = false;
            }

            DomesticNetworks.ItemsList
                .Where(dn => dn.IsSubitem)
                .ForEach(subitem => subitem.IsSelected = false);
        }

        private void DeselectEnhancedPrimaryCare()
        {
            EnhancedPrimaryCare.IsSelected = false;
        }
    }
}
