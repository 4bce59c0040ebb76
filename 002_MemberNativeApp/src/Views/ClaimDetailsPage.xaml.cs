/*
 * Shows the details of one claim. The constructor builds a view model from the list entry and
 * marks it busy, then starts a load that posts the claim id for full details. When those details
 * set ViewAdjustment, a second post fetches adjustment data. The JSON replies are stored on the
 * view model and then set as binding contexts of the child views, and two flags tell the layout
 * whether service or adjustment line items exist. If the detail load fails, the page is popped and
 * a global error modal opens; if only the adjustment load fails, that section is marked
 * unavailable.
 */
using Autofac;
using SELREBEX.Foundation.Member.DataContracts.Claims;
using Member.NativeApp.RestClient;
using Member.NativeApp.ViewModels.Claims;
using Member.NativeApp.ViewModels;
using Member.NativeApp.Services;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;
using Constants = Member.NativeApp.Constants;
using UWP = Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using System.Linq;
using Helpers = Member.NativeApp.Helpers;

namespace Member.NativeApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimDetailsPage : MemberBasePage
    {
        ClaimDetailsViewModel viewModel = null;

        bool _hasServicesInformation;
        public bool HasServicesInformation
        {
            get { return _hasServicesInformation; }
            set
            {
                // Raises a change only when the value really changes, so bound views are not
                // refreshed for nothing.
                if (_hasServicesInformation == value)
                    return;
                _hasServicesInformation = value;
                OnPropertyChanged(nameof(HasServicesInformation));
            }
        }

        bool _hasAdjusmentInformation;
        public bool HasAdjusmentInformation
        {
            get { return _hasAdjusmentInformation; }
            set
            {
                if (_hasAdjusmentInformation == value)
                    return;
                _hasAdjusmentInformation = value;
                OnPropertyChanged(nameof(HasAdjusmentInformation));
            }
        }

        public ClaimDetailsPage(ClaimListEntryMuleResponseModel claim)
        {
            InitializeComponent();
            UWP.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
            // IsBusy is set before any request so the busy state shows at once; the header can
            // bind right away because the list entry already holds the basic info.
            BindingContext = viewModel = new ClaimDetailsViewModel(claim) { IsBusy = true };
            ClaimTypeHeader.BindingContext = viewModel.BasicInfo;
            // Not awaited, so the page is built and shown while the requests run; the load handles
            // its own exceptions.
            InitializeModel();
        }

        async Task InitializeModel()
        {
            var restClient = App.Container.Resolve<IRestClient>();
            try
            {
                var response = await restClient.PostAsync(Constants.UrlConstants.Claims.GetClaimDetails, new { ClaimId = viewModel.BasicInfo.ClaimId });

                // On a non-success status no exception is thrown: the adjustment request is
                // skipped, but the bindings below are still set.
                if (response.IsSuccessStatusCode)
                {
                    var responseMessage = await response.Content.ReadAsStringAsync();
                    var claimDetails = JsonConvert.DeserializeObject<ClaimsDetailsResponseModel>(responseMessage);
                    viewModel.DetailedInfo = claimDetails;

                    if (claimDetails.ViewAdjustment)
                    {
                        // The inner try keeps an adjustment failure away from the outer handler,
                        // so the page stays open with its details.
                        try
                        {
                            var adjResponse = await restClient.PostAsync(Constants.UrlConstants.Claims.GetAdjustedDetails, new { ClaimId = viewModel.BasicInfo.ClaimId });
                            if (adjResponse.IsSuccessStatusCode)
                            {
                                var adjResponseMessage = await adjResponse.Content.ReadAsStringAsync();
                                var adjClaims = JsonConvert.DeserializeObject<AdjustedClaimListResponseModel>(adjResponseMessage);
                                viewModel.AdjusmentInfo = new GenericViewModel<AdjustedClaimListResponseModel>
                                {
                                    Model = adjClaims
                                };
                            }
                        }
                        catch (Exception ex)
                        {
                            ErrorHandlerService.ShowExceptionStackTrace(ex);
                            // DataIsUnavailable lets the adjustment section show an unavailable
                            // state rather than staying empty.
                            viewModel.AdjusmentInfo = new GenericViewModel<AdjustedClaimListResponseModel>
                            {
                                DataIsUnavailable = true
                            };
                        }
                    }
                }
                // Set after both loads so the child views get the final objects; AdjusmentInfo is
                // still null when ViewAdjustment is false or the adjustment reply failed.
                DetailedInformation.BindingContext = viewModel;
                ServicesInformation.BindingContext = viewModel.DetailedInfo;
                ServicesInformation.Status = viewModel.BasicInfo.ClaimStatus;
                AdjusmentInformation.BindingContext = viewModel.AdjusmentInfo;
                // For example, an empty LineItems list gives false, as does a missing
                // DetailedInfo.
                HasServicesInformation = viewModel != null && viewModel.DetailedInfo != null && viewModel.DetailedInfo.LineItems != null && viewModel.DetailedInfo.LineItems.Any();
                HasAdjusmentInformation = viewModel != null && viewModel.AdjusmentInfo != null && viewModel.AdjusmentInfo.Model != null && viewModel.AdjusmentInfo.Model.LineItems != null && viewModel.AdjusmentInfo.Model.LineItems.Any();
                Services.AnalyticProvider.Current.LogEvent("view_claims_details");
            }
            catch (Exception ex)
            {
                // The page is popped first so that the error modal opens over the previous page.
                await Application.Current.MainPage.Navigation.PopAsync();
                await Helpers.NavigationHelper.OpenGlobalErrorModal();
                ErrorHandlerService.ShowExceptionStackTrace(ex);
            }
            finally
            {
                // Runs on success and on failure, so the busy state always ends.
                viewModel.IsBusy = false;
            }
        }
    }
}
