/*
 * Shows a modal page where the user picks member and status filters for a claims search, then
 * applies them to the search view model's results. The constructor copies the view model's filter
 * lists into new filter objects, so taps only change the popup's own copies. Each copy is bound to
 * a child view in the member or status section. Applying writes the copies back to the view model,
 * rebuilds the filtered claim list and closes the modal.
 */
using SELREBEX.Foundation.Member.DataContracts.Claims;
using Member.NativeApp.Services;
using Member.NativeApp.ViewModels;
using Member.NativeApp.ViewModels.Claims;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Member.NativeApp.Views.Componenets.Claims;

namespace Member.NativeApp.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimFiltersPopup : ContentPage
    {
        private ClaimsSearchViewModel _viewModel;
        private IEnumerable<ClaimsFilterViewModel> _memberFilters;
        private IEnumerable<ClaimsFilterViewModel> _statusFilters;

        public ClaimFiltersPopup(ClaimsSearchViewModel viewModel)
        {
            InitializeComponent();
            Page.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);

            // New objects are built instead of reusing the view model's, so taps change nothing on
            // the view model until Apply copies these lists back.
            MemberFilters = new List<ClaimsFilterViewModel>(viewModel.MembersFilter.Select(x =>
                new ClaimsFilterViewModel
                {
                    Selected = x.Selected,
                    Status = x.Status,
                    Title = x.Title
                }));

            StatusFilters = new List<ClaimsFilterViewModel>(viewModel.StatusFilter.Select(x =>
                new ClaimsFilterViewModel
                {
                    Selected = x.Selected,
                    Status = x.Status,
                    Title = x.Title
                }));

            // Set before the loops below, though each child view gets its own filter as its
            // binding context.
            BindingContext = ViewModel = viewModel;

            foreach (var filter in MemberFilters)
            {
                MemberFiltersSection.Children.Add(new MemberClaimFilterView
                {
                    BindingContext = filter
                });
            }

            foreach (var filter in StatusFilters)
            {
                StatusFiltersSection.Children.Add(new StatusClaimFilterView
                {
                    BindingContext = filter
                });
            }
        }

        public ClaimsSearchViewModel ViewModel
        {
            get { return _viewModel; }
            set
            {
                if (Equals(_viewModel, value))
                    return;

                _viewModel = value;
                OnPropertyChanged(nameof(ViewModel));
            }
        }

        public IEnumerable<ClaimsFilterViewModel> MemberFilters
        {
            get { return _memberFilters; }
            set
            {
                // The Equals check skips notifications when the same list is assigned again.
                if (Equals(_memberFilters, value))
                    return;

                _memberFilters = value;
                // MemberFilterIsVisible is derived from this list, so its change is raised here as
                // well.
                OnPropertyChanged(nameof(MemberFilterIsVisible));
                OnPropertyChanged(nameof(MemberFilters));
            }
        }
        public IEnumerable<ClaimsFilterViewModel> StatusFilters
        {
            get { return _statusFilters; }
            set
            {
                if (Equals(_statusFilters, value))
                    return;

                _statusFilters = value;
                OnPropertyChanged(nameof(StatusFilters));
            }
        }

        /// <summary>
        /// True only with two or more member filters, since a single member leaves nothing to
        /// choose between.
        /// </summary>
        public bool MemberFilterIsVisible => MemberFilters != null && MemberFilters.Any() && MemberFilters.Count() > 1;

        private async void ApplyFiltersButton_Clicked(object sender, EventArgs e)
        {
            AnalyticProvider.Current.LogEvent("apply_claims_search_filter");
            // The button is disabled and IsBusy set first so that taps and repeated clicks are
            // ignored while results are rebuilt.
            ApplyFiltersButton.IsEnabled = false;
            ViewModel.IsBusy = true;
            ViewModel.MembersFilter = new List<ClaimsFilterViewModel>(MemberFilters);
            ViewModel.StatusFilter = new List<ClaimsFilterViewModel>(StatusFilters);
            var newSearchResult = new List<ClaimListEntryMuleResponseModel>();
            // Holds the selected filters from both lists; the query below tells them apart by
            // whether Status is empty.
            var activeFilters = MemberFilters.Where(f => f.Selected).Concat(StatusFilters.Where(f => f.Selected));

            if (activeFilters.Any())
            {
                // A claim is kept only if it passes both groups. A group with no selection passes
                // all claims; otherwise the claim must match one selected filter, MemberName
                // against a Title where Status is empty, ClaimStatus against a non-empty Status.
                // With member A and status Paid selected, A's Paid claim stays and A's Denied
                // claim is dropped.
                newSearchResult.AddRange(ViewModel.SearchResult
                    .Where(c => !activeFilters.Where(f => string.IsNullOrEmpty(f.Status)).Any() || activeFilters.Where(f => string.IsNullOrEmpty(f.Status)).Any(f => f.Title == c.MemberName))
                    .Where(c => !activeFilters.Where(f => !string.IsNullOrEmpty(f.Status)).Any() || activeFilters.Where(f => !string.IsNullOrEmpty(f.Status)).Any(f => f.Status == c.ClaimStatus)));

                ViewModel.FilteredSearchResult = newSearchResult;
            }
            else
            { 
                // With nothing selected, the filtered list is a full copy of the search results.
                ViewModel.FilteredSearchResult = ViewModel.SearchResult.ToList();
            }

            ViewModel.ContentForDisplaying = ViewModel.FilteredSearchResult;
            ViewModel.IsBusy = false;

            AnalyticProvider.Current.LogEvent("filter_claims");
           
            await Navigation.PopModalAsync();
        }

        private void FilterContextBinding_Tapped(object sender, EventArgs e)
        {
            // Taps are ignored while Apply is rebuilding results.
            if (ViewModel.IsBusy)
                return;

            // A sender that is not a View, or whose context is not a filter, gives null and the
            // tap does nothing.
            var model = (sender as View)?.BindingContext as ClaimsFilterViewModel;

            if (model != null)
                model.Selected = !model.Selected;
        }
    }
}
