/*
 * Lets the user pick a family member and a treatment, then opens the cost results page for that
 * pair. The constructor reads the members from the signed-in user's profile, selects the signed-in
 * member and starts loading the treatment list in the background. The loaded list is kept whole in
 * allTreatments. ApplyCategoryFilter rebuilds the visible treatmentsList from it whenever loading
 * ends or CategoryFilter changes, then raises TreatmentsListChanged. The treatment chosen on the
 * selection page comes back through a MessagingCenter subscription, and FindAsync needs both a
 * treatment and a valid member index before it navigates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Member.NativeApp.Services;
using Member.NativeApp.Services.TreatmentCost;
using Member.NativeApp.Views;
using SELREBEX.Foundation.Member.DataContracts.TCN.Response;
using Xamarin.Forms;

namespace Member.NativeApp.ViewModels.TreatmentCost
{
    /// <summary>
    /// Member and treatment choice for a cost estimate. The treatments are loaded once; a category
    /// filter keeps those whose TreatmentType equals it, ignoring case.
    /// </summary>
    public class TreatmentCostSelectViewModel : BaseViewModel
    {
        private readonly ITreatmentCostService treatmentCostService;
        /// <summary>
        /// Every treatment from the last successful load; null when loading failed or has not
        /// finished, and empty when the service returned OK with no treatments.
        /// </summary>
        private IEnumerable<Summary> allTreatments;
        /// <summary>
        /// The treatments that pass the current category filter, one view model each; it is
        /// replaced on each rebuild, never edited in place.
        /// </summary>
        private List<SummaryViewModel> treatmentsList = new List<SummaryViewModel>();
        /// <summary>
        /// Set only by the selection message and cleared by ResetValues; FindAsync refuses to
        /// navigate while it is null.
        /// </summary>
        private SummaryViewModel selectedTreatment;
        private string categoryFilter = string.Empty;
        private List<MemberViewModel> membersList;
        /// <summary>
        /// Index into MembersList; values outside the list make SelectedMember null.
        /// </summary>
        private int selectedCustomerIndex;
        private string onlyOneMemberName;
        private string onlyOneMemberDob;
        private bool isOnlyOneMemberInSubscribe;
        private bool hasPrivacyRestriction;
        private bool hasTreatmentError;
        private bool isVisible;
        private string selectedName;

        public TreatmentCostSelectViewModel(ITreatmentCostService treatmentCostService)
        {
            this.treatmentCostService = treatmentCostService;
            Title = DictionaryProvider["medicalCostEstimate.page.title"];
            OpenTreatmentListCommand = new RelayCommand(async () => await OpenTreatmentListAsync());
            FindButtonCommand = new RelayCommand(async () => await FindAsync());
            // ApplyMembers must run before ResetValues, which searches MembersList and would fail
            // on a null list.
            ApplyMembers();
            ResetValues();
            // Not awaited: the constructor returns before the treatments arrive, and IsVisible
            // stays false until the filter is applied.
            Task.Run(async () => await LoadTreatmentsAsync());
        }

        public event EventHandler TreatmentsListChanged;

        public RelayCommand OpenTreatmentListCommand { get; }

        public RelayCommand FindButtonCommand { get; }

        public string CategoryFilter
        {
            get => categoryFilter;
            set
            {
                if (string.Equals(categoryFilter, value, StringComparison.Ordinal))
                {
                    return;
                }

                categoryFilter = value;
                OnPropertyChanged(nameof(CategoryFilter));
                // If the treatments have not loaded yet this yields an empty list; the load
                // applies the current filter again when it ends.
                ApplyCategoryFilter();
            }
        }

        /// <summary>
        /// True when at least one treatment can be chosen.
        /// </summary>
        public bool IsVisible
        {
            get => isVisible;
            set
            {
                if (isVisible == value)
                {
                    return;
                }

                isVisible = value;
                OnPropertyChanged(nameof(IsVisible));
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
                OnPropertyChanged(nameof(MembersList));
            }
        }

        public int SelectedCustomerIndex
        {
            get => selectedCustomerIndex;
            set
            {
                // No equality check, so every assignment notifies and re-derives
                // HasPrivacyRestriction from the member at the new index.
                selectedCustomerIndex = value;
                OnPropertyChanged(nameof(SelectedCustomerIndex));
                // True only when a member is selected and its Privacy flag is false; an
                // out-of-range index gives false.
                HasPrivacyRestriction = SelectedMember != null && !SelectedMember.Privacy;
            }
        }

        public string OnlyOneMemberName
        {
            get => onlyOneMemberName;
            set
            {
                if (string.Equals(onlyOneMemberName, value, StringComparison.Ordinal))
                {
                    return;
                }

                onlyOneMemberName = value;
                OnPropertyChanged(nameof(OnlyOneMemberName));
            }
        }

        public string OnlyOneMemberDob
        {
            get => onlyOneMemberDob;
            set
            {
                if (string.Equals(onlyOneMemberDob, value, StringComparison.Ordinal))
                {
                    return;
                }

                onlyOneMemberDob = value;
                OnPropertyChanged(nameof(OnlyOneMemberDob));
            }
        }

        public bool IsOnlyOneMemberInSubscribe
        {
            get => isOnlyOneMemberInSubscribe;
            set
            {
                if (isOnlyOneMemberInSubscribe == value)
                {
                    return;
                }

                isOnlyOneMemberInSubscribe = value;
                OnPropertyChanged(nameof(IsOnlyOneMemberInSubscribe));
            }
        }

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
                OnPropertyChanged(nameof(HasPrivacyRestriction));
            }
        }

        public bool HasTreatmentError
        {
            get => hasTreatmentError;
            set
            {
                if (hasTreatmentError == value)
                {
                    return;
                }

                hasTreatmentError = value;
                OnPropertyChanged(nameof(HasTreatmentError));
            }
        }

        public string SelectedName
        {
            get => selectedName;
            set
            {
                if (string.Equals(selectedName, value, StringComparison.Ordinal))
                {
                    return;
                }

                selectedName = value;
                OnPropertyChanged(nameof(SelectedName));
            }
        }

        private MemberViewModel SelectedMember =>
            MembersList != null && SelectedCustomerIndex >= 0 && SelectedCustomerIndex < MembersList.Count ? MembersList[SelectedCustomerIndex] : null;

        /// <summary>
        /// Clears the chosen treatment and selects the signed-in member again, so a reused page
        /// starts over.
        /// </summary>
        public void ResetValues()
        {
            selectedTreatment = null;
            SelectedName = DictionaryProvider["medicalCostEstimate.page.searchBarInstructions"];
            HasTreatmentError = false;
            // The signed-in member is matched by MemeCk; when the profile path has no value or no
            // member matches, currentMember is null.
            var currentMember = MembersList.FirstOrDefault(m => m.MemeCk == UserProvider.Current.AdditionalProfile?.AdditionalElig?.MemberDet?.MemeCk);
            // IndexOf returns -1 for a null or missing member, which Math.Max turns into 0, so the
            // first member in the sorted list is selected.
            SelectedCustomerIndex = Math.Max(0, MembersList.IndexOf(currentMember));
        }

        private void ApplyMembers()
        {
            // Members are sorted by first name, so index 0 is the alphabetically first member, not
            // necessarily the signed-in one.
            MembersList = UserProvider.Current.ExtendedProfile.CoreEligibility.Members
                .Select(m => new MemberViewModel(m, false))
                .OrderBy(m => m.GetFName)
                .ToList();
            // An individual plan counts as single-member even when more members are listed.
            IsOnlyOneMemberInSubscribe = UserProvider.Current.IsIndividualPlan || MembersList.Count <= 1;
            // With no members at all the single-member labels stay unset.
            if (IsOnlyOneMemberInSubscribe && MembersList.Count > 0)
            {
                OnlyOneMemberName = MembersList[0].GetFNameWithDivider;
                OnlyOneMemberDob = MembersList[0].GetDobShort;
            }
        }

        private async Task LoadTreatmentsAsync()
        {
            try
            {
                IsBusy = true;
                var response = await treatmentCostService.GetTreatmentSummaryByStatusResponseModelAsync();
                // A non-OK status sets null just like an exception, while OK with a null list
                // becomes an empty sequence; both end as an empty visible list.
                allTreatments = response.StatusCode == HttpStatusCode.OK ? response.TreatmentVO ?? Enumerable.Empty<Summary>() : null;
            }
            catch (Exception x)
            {
                ErrorHandlerService.ShowExceptionStackTrace(x);
                allTreatments = null;
            }
            finally
            {
                IsBusy = false;
            }

            // Runs after the finally block, on the main thread, so the list is rebuilt and
            // listeners are notified whether the load succeeded or not.
            Device.BeginInvokeOnMainThread(ApplyCategoryFilter);
        }

        private void ApplyCategoryFilter()
        {
            if (allTreatments == null)
            {
                treatmentsList = new List<SummaryViewModel>();
            }
            else
            {
                // An empty or null filter keeps every treatment; otherwise the match ignores case,
                // so "lab" keeps treatments typed "Lab" or "LAB".
                treatmentsList = allTreatments
                    .Where(t => string.IsNullOrEmpty(CategoryFilter) || string.Equals(t.TreatmentType, CategoryFilter, StringComparison.OrdinalIgnoreCase))
                    .Select(t => new SummaryViewModel(t))
                    .ToList();
            }

            IsVisible = treatmentsList.Count > 0;
            // Raised after every rebuild, even when the resulting list is the same as before.
            TreatmentsListChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Opens the treatment list; the chosen treatment comes back through the "Selected"
        /// message that TreatmentSelectionPage sends before it closes.
        /// </summary>
        private async Task OpenTreatmentListAsync()
        {
            try
            {
                // With nothing to choose, the page is given a single placeholder item whose name
                // is the data-unavailable text.
                var list = treatmentsList.Count > 0
                    ? treatmentsList
                    : new List<SummaryViewModel> { new SummaryViewModel(new Summary { Name = DictionaryProvider["medicalCostEstimate.page.dataunavailable"] }) };

                // Removing any earlier subscription first keeps repeated openings from stacking
                // handlers.
                MessagingCenter.Unsubscribe<SummaryViewModel>(this, "Selected");
                // The message's sender is the chosen treatment; the handler unsubscribes itself,
                // so only the first selection per opening is taken.
                MessagingCenter.Subscribe<SummaryViewModel>(this, "Selected", treatment =>
                {
                    MessagingCenter.Unsubscribe<SummaryViewModel>(this, "Selected");
                    selectedTreatment = treatment;
                    SelectedName = treatment.Name;
                    HasTreatmentError = false;
                });

                await Application.Current.MainPage.Navigation.PushAsync(
                    new TreatmentSelectionPage(list, DictionaryProvider["medicalCostEstimate.page.treatmentOrService"]));
            }
            catch (Exception x)
            {
                ErrorHandlerService.ShowExceptionStackTrace(x);
            }
        }

        private async Task FindAsync()
        {
            try
            {
                // Either a missing treatment or an index outside MembersList shows the treatment
                // error instead of navigating.
                if (selectedTreatment == null || SelectedMember == null)
                {
                    HasTreatmentError = true;
                    return;
                }

                await Application.Current.MainPage.Navigation.PushAsync(new TreatmentCostResultsPage(selectedTreatment, SelectedMember));
            }
            catch (Exception x)
            {
                ErrorHandlerService.ShowExceptionStackTrace(x);
            }
        }
    }
}
