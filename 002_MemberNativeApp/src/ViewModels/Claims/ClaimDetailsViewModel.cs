/*
 * Wraps one claim entry from the claims list and holds the detailed record and the adjustments,
 * which are filled in later. BasicInfo is fixed at construction. DetailedInfo and AdjusmentInfo
 * stay null until a caller sets them, and each assignment raises change notification for binding.
 */
using SELREBEX.Foundation.Member.DataContracts.Claims;

namespace Member.NativeApp.ViewModels.Claims
{
    /// <summary>
    /// A claim from the list, with its details and adjustments once they are loaded.
    /// </summary>
    public class ClaimDetailsViewModel : BaseViewModel
    {
        ClaimsDetailsResponseModel detailedInfo;
        GenericViewModel<AdjustedClaimListResponseModel> adjusmentInfo;

        /// <summary>
        /// The list entry is required up front, so the screen can show the basic data while the
        /// details load.
        /// </summary>
        public ClaimDetailsViewModel(ClaimListEntryMuleResponseModel claim)
        {
            BasicInfo = claim;
        }

        public ClaimListEntryMuleResponseModel BasicInfo { get; }

        public ClaimsDetailsResponseModel DetailedInfo
        {
            get => detailedInfo;
            set => SetProperty(ref detailedInfo, value);
        }

        public GenericViewModel<AdjustedClaimListResponseModel> AdjusmentInfo
        {
            get => adjusmentInfo;
            set => SetProperty(ref adjusmentInfo, value);
        }
    }
}
