/*
 * Wraps one provider or facility from a treatment cost search for display, with its name,
 * affiliations, specialties, network and the currently chosen practice location. The constructor
 * lists affiliation names and picks location index 0. The locations modal changes
 * selectedLocationIndex through a callback, and UpdateEntityData then rebuilds SelectedLocation,
 * which in turn refreshes the phone-number state. Treatment, member, average and claim-override
 * values are set by the caller and copied into a fresh instance when the details page is opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Member.NativeApp.Helpers;
using Member.NativeApp.Models;
using Member.NativeApp.Services;
using Member.NativeApp.Views;
using Member.NativeApp.Views.Componenets.TreatmentCost;
using Member.NativeApp.Views.Tooltips;
using SELREBEX.Foundation.Member.DataContracts.TCN.Response;
using Xamarin.Forms;

namespace Member.NativeApp.ViewModels.TreatmentCost
{
    /// <summary>
    /// One provider or facility found for a treatment. The search-result flag decides whether the
    /// row offers to open its estimate details.
    /// </summary>
    public class TreatmentEntityViewModel : GenericViewModel<Entity>
    {
        /// <summary>
        /// Starts empty and never holds null, since the setter replaces null with an empty
        /// sequence.
        /// </summary>
        private IEnumerable<string> specialties = Enumerable.Empty<string>();
        private string domesticNetwork;
        private bool isSearchResult;
        /// <summary>
        /// Zero-based position in Model.PracticeLocation; an index past the end leaves
        /// SelectedLocation null.
        /// </summary>
        private int selectedLocationIndex;
        private PracticeLocationViewModel selectedLocation;

        public TreatmentEntityViewModel(Entity entity, string zip)
        {
            Model = entity;
            Zip = zip;
            // A null affiliation list gives an empty list, so HasAffiliations is false rather than
            // throwing.
            Affiliations = entity.Affiliation?.Select(a => a.Name).ToList() ?? new List<string>();
            OpenDetailsCommand = new RelayCommand(async () => await OpenDetailsAsync());
            OpenLocationsCommand = new RelayCommand(async () => await OpenLocationsAsync());
            OpenPhoneNumbersCommand = new RelayCommand(async () => await OpenPhoneNumbersAsync());
            // selectedLocationIndex is still 0 here, so the first practice location is shown.
            UpdateEntityData();
        }

        /// <summary>
        /// The ZIP the search was made for.
        /// </summary>
        public string Zip { get; }

        public SummaryViewModel Treatment { get; set; }

        public MemberViewModel Member { get; set; }

        public decimal? AverageTotalOutOfPocketAmount { get; set; }

        public bool IsClaimOverride { get; set; }

        public string Name => Model.FullName;

        public List<string> Affiliations { get; }

        public bool HasAffiliations => Affiliations.Count > 0;

        /// <summary>
        /// Counts the locations each time it is read; a null list counts as zero.
        /// </summary>
        public bool HasMoreThanOneLocation => (Model.PracticeLocation?.Count() ?? 0) > 1;

        public RelayCommand OpenDetailsCommand { get; }

        public RelayCommand OpenLocationsCommand { get; }

        public RelayCommand OpenPhoneNumbersCommand { get; }

        public IEnumerable<string> Specialties
        {
            get => specialties;
            set
            {
                specialties = value ?? Enumerable.Empty<string>();
                OnPropertyChanged(nameof(Specialties));
                // SpecialtiesText is computed from Specialties, so both are announced together.
                OnPropertyChanged(nameof(SpecialtiesText));
            }
        }

        public string SpecialtiesText => string.Join(", ", Specialties);

        public string DomesticNetwork
        {
            get => domesticNetwork;
            set
            {
                if (string.Equals(domesticNetwork, value, StringComparison.Ordinal))
                {
                    return;
                }

                domesticNetwork = value;
                OnPropertyChanged(nameof(DomesticNetwork));
                // IsDomesticNetwork is true for any value that is not null, empty or whitespace.
                OnPropertyChanged(nameof(IsDomesticNetwork));
            }
        }

        public bool IsDomesticNetwork => !string.IsNullOrWhiteSpace(DomesticNetwork);

        public bool IsSearchResult
        {
            get => isSearchResult;
            private set
            {
                if (isSearchResult == value)
                {
                    return;
                }

                isSearchResult = value;
                OnPropertyChanged(nameof(IsSearchResult));
            }
        }

        public PracticeLocationViewModel SelectedLocation
        {
            get => selectedLocation;
            private set
            {
                selectedLocation = value;
                OnPropertyChanged(nameof(SelectedLocation));
                // HasPhoneNumbers depends on the selected location's attributes, so it is
                // re-announced with it.
                OnPropertyChanged(nameof(HasPhoneNumbers));
            }
        }

        public bool HasPhoneNumbers => GetContacts().Any();

        public void SetPageIsSearchResultFlag() => IsSearchResult = true;

        public void SetPageIsEstimateDetailsFlag() => IsSearchResult = false;

        /// <summary>
        /// Shows the chosen practice location, the first one until another is picked.
        /// </summary>
        public void UpdateEntityData()
        {
            // ElementAtOrDefault returns null for a missing list position instead of throwing.
            var location = Model.PracticeLocation?.ElementAtOrDefault(selectedLocationIndex);
            SelectedLocation = location == null ? null : new PracticeLocationViewModel(location);
        }

        /// <summary>
        /// Phone numbers are the selected location's attributes keyed "Phone": DisplayName names
        /// the department, Value holds the number.
        /// </summary>
        private List<ContactViewModel> GetContacts()
        {
            // A null location or attribute list yields no contacts; the "Phone" key match ignores
            // case.
            return (SelectedLocation?.Attribute ?? Enumerable.Empty<LocationAttribute>())
                .Where(a => string.Equals(a.Key, "Phone", StringComparison.OrdinalIgnoreCase))
                .Select(a => new ContactViewModel(a.DisplayName, a.Value))
                .ToList();
        }

        /// <summary>
        /// The details page gets its own copy, so switching it to details mode leaves this row as
        /// it is.
        /// </summary>
        private async Task OpenDetailsAsync()
        {
            try
            {
                // The object initializer can set the private selectedLocationIndex because the
                // copy is of the same class.
                var entity = new TreatmentEntityViewModel(Model, Zip)
                {
                    Treatment = Treatment,
                    Member = Member,
                    AverageTotalOutOfPocketAmount = AverageTotalOutOfPocketAmount,
                    IsClaimOverride = IsClaimOverride,
                    Specialties = Specialties,
                    DomesticNetwork = DomesticNetwork,
                    selectedLocationIndex = selectedLocationIndex
                };

                // Treatment and member are passed to the details page separately as well as inside
                // the copy.
                await Application.Current.MainPage.Navigation.PushAsync(new TreatmentCostDetailsPage(entity, Treatment, Member));
            }
            catch (Exception x)
            {
                ErrorHandlerService.ShowExceptionStackTrace(x);
            }
        }

        private async Task OpenLocationsAsync()
        {
            try
            {
                // The modal starts at the current index and reports the picked index back, which
                // updates the location shown on this row.
                await NavigationHelper.OpenModal(new TreatmentCostLocations(Model.PracticeLocation, selectedLocationIndex, index =>
                {
                    selectedLocationIndex = index;
                    UpdateEntityData();
                }));
            }
            catch (Exception x)
            {
                ErrorHandlerService.ShowExceptionStackTrace(x);
            }
        }

        private async Task OpenPhoneNumbersAsync()
        {
            try
            {
                // The list holds the contacts of the location selected at the moment of opening,
                // titled with the provider's name.
                await NavigationHelper.OpenModal(new PhoneNumbersListTooltip(GetContacts(), Name));
            }
            catch (Exception x)
            {
                ErrorHandlerService.ShowExceptionStackTrace(x);
            }
        }
    }
}
