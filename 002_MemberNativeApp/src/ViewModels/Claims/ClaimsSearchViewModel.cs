/*
 * Holds the member's claims in three stages (all loaded claims, those left after filtering, and
 * those on screen), along with the member and status filter choices. None of these collections is
 * derived from another here; each is assigned from outside. Setting a collection raises
 * notifications for the flags computed from it, so bindings to NoSearchResult,
 * NoSearchResultByFiltering and IsFiltersApplied refresh.
 */
using System.Collections.Generic;
using System.Linq;
using SELREBEX.Foundation.Member.DataContracts.Claims;

namespace Member.NativeApp.ViewModels.Claims
{
    /// <summary>
    /// The member's claims of the last year, the filters offered for them and the claims shown
    /// after filtering.
    /// </summary>
    public class ClaimsSearchViewModel : BaseViewModel
    {
        /// <summary>
        /// The filter lists start empty rather than null, so IsFiltersApplied is false before any
        /// filters are loaded.
        /// </summary>
        IEnumerable<ClaimsFilterViewModel> membersFilter = new List<ClaimsFilterViewModel>();
        IEnumerable<ClaimsFilterViewModel> statusFilter = new List<ClaimsFilterViewModel>();
        IEnumerable<ClaimListEntryMuleResponseModel> searchResult;
        IEnumerable<ClaimListEntryMuleResponseModel> filteredSearchResult;
        IEnumerable<ClaimListEntryMuleResponseModel> contentForDisplaying;
        bool hasPrivacyRestricitons;

        public IEnumerable<ClaimsFilterViewModel> MembersFilter
        {
            get => membersFilter;
            // Only replacing the whole collection notifies IsFiltersApplied. Toggling Selected on
            // an item already in the list does not raise it here.
            set => SetProperty(ref membersFilter, value, onChanged: () => OnPropertyChanged(nameof(IsFiltersApplied)));
        }

        public IEnumerable<ClaimsFilterViewModel> StatusFilter
        {
            get => statusFilter;
            set => SetProperty(ref statusFilter, value, onChanged: () => OnPropertyChanged(nameof(IsFiltersApplied)));
        }

        public IEnumerable<ClaimListEntryMuleResponseModel> SearchResult
        {
            get => searchResult;
            // Both flags are raised because NoSearchResultByFiltering also depends on
            // NoSearchResult.
            set => SetProperty(ref searchResult, value, onChanged: () => { OnPropertyChanged(nameof(NoSearchResult)); OnPropertyChanged(nameof(NoSearchResultByFiltering)); });
        }

        public IEnumerable<ClaimListEntryMuleResponseModel> FilteredSearchResult
        {
            get => filteredSearchResult;
            set => SetProperty(ref filteredSearchResult, value, onChanged: () => OnPropertyChanged(nameof(NoSearchResultByFiltering)));
        }

        public IEnumerable<ClaimListEntryMuleResponseModel> ContentForDisplaying
        {
            get => contentForDisplaying;
            set => SetProperty(ref contentForDisplaying, value);
        }

        public bool HasPrivacyRestricitons
        {
            get => hasPrivacyRestricitons;
            set => SetProperty(ref hasPrivacyRestricitons, value);
        }

        /// <summary>
        /// A null result and an empty result both count as no claims.
        /// </summary>
        public bool NoSearchResult => SearchResult == null || !SearchResult.Any();

        /// <summary>
        /// Claims exist, but none matches the applied filters.
        /// </summary>
        public bool NoSearchResultByFiltering => !NoSearchResult && (FilteredSearchResult == null || !FilteredSearchResult.Any());

        /// <summary>
        /// A missing filter list counts as having no selection. For example, with no member
        /// selected and one status selected, the result is true.
        /// </summary>
        public bool IsFiltersApplied => (MembersFilter?.Any(f => f.Selected) ?? false) || (StatusFilter?.Any(f => f.Selected) ?? false);
    }
}
