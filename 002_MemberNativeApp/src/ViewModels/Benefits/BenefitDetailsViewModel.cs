/*
 * Backs one expandable benefit row. The Expand command runs ExpandAsync, which on first use calls
 * the injected getBenefitDetails with the catalog entry's Id and the network given to the
 * constructor. After that it only toggles IsExpanded. While a load is running, IsBusy makes
 * further taps return at once.
 */
using System;
using System.Threading.Tasks;
using Member.NativeApp.Services;
using SELREBEX.Foundation.Member.DataContracts.Benefits;

namespace Member.NativeApp.ViewModels.Benefits
{
    /// <summary>
    /// One benefit row of one network. The first Expand loads its places of service; later ones
    /// only open or close the row.
    /// </summary>
    public class BenefitDetailsViewModel : GenericViewModel<BenefitCatalogEntryResponseModel>
    {
        readonly string networkType;
        readonly Func<BenefitDescriptionRequestModel, Task<BenefitDetailsResponseModel>> getBenefitDetails;
        readonly Action errorHandler;
        BenefitDetailsResponseModel details;
        bool isExpanded;

        public BenefitDetailsViewModel(string networkType, Func<BenefitDescriptionRequestModel, Task<BenefitDetailsResponseModel>> getBenefitDetails, Action errorHandler)
        {
            this.networkType = networkType;
            this.getBenefitDetails = getBenefitDetails;
            this.errorHandler = errorHandler;
            Expand = new RelayCommand(async () => await ExpandAsync());
        }

        public BenefitDetailsResponseModel Details
        {
            get => details;
            set => SetProperty(ref details, value);
        }

        public bool IsExpanded
        {
            get => isExpanded;
            set => SetProperty(ref isExpanded, value);
        }

        public RelayCommand Expand { get; }

        /// <summary>
        /// A failed or empty load leaves the row closed and runs the error handler.
        /// </summary>
        private async Task ExpandAsync()
        {
            if (IsBusy)
                return;

            // Once the row is open or its details exist, no request is made and a tap only opens
            // or closes the row. A failed load leaves Details null, so the next tap tries to load
            // again.
            if (IsExpanded || Details != null)
            {
                IsExpanded = !IsExpanded;
                return;
            }

            IsBusy = true;
            try
            {
                Details = await getBenefitDetails(new BenefitDescriptionRequestModel { Benefit = Model?.Id, NetworkType = networkType });
            }
            catch (Exception e)
            {
                ErrorHandlerService.ShowExceptionStackTrace(e);
            }
            finally
            {
                IsBusy = false;
            }

            // The catch reports the exception and swallows it, so a thrown error and a null result
            // both reach this check and run the error handler.
            if (Details == null)
                errorHandler?.Invoke();
            else
                IsExpanded = true;
        }
    }
}
