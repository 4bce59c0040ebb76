/*
 * Shows in-network and out-of-network benefit coverage for one or more categories, and may offer a
 * treatment cost estimate page and an authorization guidelines link. Every constructor overload
 * ends in the full constructor, which creates a busy view model with "INN" selected. It then
 * decides from the TCN settings and the user's profile whether to build the cost estimate page,
 * and starts the benefits download. InitializeModel fills both network lists from one response,
 * and each list item loads its own details later through GetBenefitViewModel. The hide flags raise
 * OnPropertyChanged so the XAML can bind to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Member.NativeApp.Behaviors;
using Member.NativeApp.Constants;
using Member.NativeApp.Content;
using Member.NativeApp.RestClient;
using Member.NativeApp.ViewModels.Benefits;
using SELREBEX.Foundation.Member.DataContracts.Benefits;
using Rg.Plugins.Popup.Extensions;
using Member.NativeApp.Exceptions;
using Member.NativeApp.Services;
using Newtonsoft.Json;
using FreshEssentials;
using System.Threading.Tasks;
using System.Net.Http;
using Plugin.Connectivity;

namespace Member.NativeApp.Views.Componenets.Benefits
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BenefitCoverageView : ContentView
    {
        private BenefitDetailsListViewModel viewModel;
        private TreatmentCostSelectPage tcnSelect;
        private string[] categories;
        /// <summary>
        /// The three flags start true, so the cost estimate link stays hidden until a treatment
        /// search reports valid results.
        /// </summary>
        private bool hideTitle = true;
        private bool hideCostEstimateLink = true;
        private bool hidePriorAuthorizationLink = true;

        /// <summary>
        /// With no arguments, the view shows the single category "Vision".
        /// </summary>
        public BenefitCoverageView() : this("Vision"){}

        public BenefitCoverageView(string category) : this(new string[]{category}){}

        public BenefitCoverageView(string[] categories): this(categories, false) {}

        public BenefitCoverageView(string[] categories, bool hideTitle) : this(categories, hideTitle, false, false) {}

        /// <summary>
        /// waitDownload comes first here so this overload's signature differs from the others; the
        /// title and the authorization link are both left shown.
        /// </summary>
        public BenefitCoverageView(bool waitDownload, string[] categories) : this(categories, false, false, waitDownload) { }

        public BenefitCoverageView(string[] categories, bool hideTitle, bool hideAuthorizationLink, bool waitDownload = false)
        {
            InitializeComponent();
            
            TypeOfNetwork.SegmentedButtons.Add(new SegmentedButton
            {
                Title = "In-Network",
            });
            
            TypeOfNetwork.SegmentedButtons.Add(new SegmentedButton
            {
                Title = "Out-of-Network",
            });

            Categories = categories;
            // This local shadows the field and is stored through the ViewModel property, which
            // raises the change notification.
            var viewModel = new BenefitDetailsListViewModel
            {
                IsBusy = true, 
                SelectedNetwork = "INN"
            };

            ViewModel = viewModel;
            BindingContext = viewModel;

            HideTitle = hideTitle;
            HidePriorAuthorizationLink = hideAuthorizationLink;

            // isTIER true means the cost estimate flow is not offered. It stays true when
            // TCNSettings is null or the user has no product with Cat "Medical".
            bool isTIER = true;
            if (ContentProvider.Current.Datasources.TCNSettings != null)
            {
                bool isContainCategory = UserProvider.Current.ExtendedProfile.CoreEligibility.Products.Any(p => p.Cat == "Medical");
                if (isContainCategory)
                {
                    var user = UserProvider.Current;
                    List<String> exlcudedTypes = new List<String>();
                    List<String> exlcudedGroups = new List<String>();

                    // The settings hold pipe-delimited lists, for example "A|B" becomes ["A","B"].
                    // A blank setting leaves the list empty, so nothing is excluded.
                    if (!string.IsNullOrWhiteSpace(ContentProvider.Current.Datasources.TCNSettings.ExlcudedProgramTypes))
                        exlcudedTypes = ContentProvider.Current.Datasources.TCNSettings.ExlcudedProgramTypes.Split('|').ToList();
                    if (!string.IsNullOrWhiteSpace(ContentProvider.Current.Datasources.TCNSettings.ExlcudedGroups))
                        exlcudedGroups = ContentProvider.Current.Datasources.TCNSettings.ExlcudedGroups.Split('|').ToList();

                    bool isExcludedType = exlcudedTypes.Any(s => s.Equals(user.ProgramType, StringComparison.InvariantCultureIgnoreCase));
                    // For example, with ActivateTCN true, IsMedicalProductAvailable true and
                    // neither the program type nor the group id matching a list
                    // (case-insensitive), isTIER becomes false. Any match sets it back to true.
                    bool isExcludedGroup = exlcudedGroups.Any(s=>s.Equals(user.ExtendedProfile.CoreEligibility.Group.Id, StringComparison.InvariantCultureIgnoreCase));
                    
                    //TCN flow control
                    isTIER = !(ContentProvider.Current.Datasources.TCNSettings.ActivateTCN && user.IsMedicalProductAvailable && !(isExcludedType || isExcludedGroup));
                }
            }
            else
            {
                isTIER = true;
            }

            // The page is built only when at least one category exists, and only the first
            // category is used as its filter.
            if (!isTIER && categories != null && categories.Length > 0)
            {
                TCNSelect = new TreatmentCostSelectPage();
                TCNSelect.CategoryFilter = Categories[0];
                // Subscribing ties the cost estimate link's visibility to the page's later search
                // results.
                TCNSelect.TreatmentsListChanged += OnTreatmentsListChanged;
            }
            else
            {
                // The flag already starts true; setting it keeps the link hidden on the TIER path.
                HideCostEstimateLink = true;
            }

            // This call is not awaited. With waitDownload true, the POST has finished before
            // control comes back to the constructor.
            InitializeModel(waitDownload);

        }

        public void OnTreatmentsListChanged(object sender, EventArgs e)
        {
            // A valid result set shows the link, and an empty or invalid one hides it again.
            HideCostEstimateLink = !TCNSelect.HasValidResults;
        }
        
        public BenefitDetailsListViewModel ViewModel
        {
            get => viewModel;
            // Equals on the view model and on the arrays below is reference equality, so assigning
            // the same instance raises no notification.
            set { if (Equals(viewModel, value)) return; viewModel = value; OnPropertyChanged(); }
        }

        public TreatmentCostSelectPage TCNSelect
        {
            get => tcnSelect;
            set { if (Equals(tcnSelect, value)) return; tcnSelect = value; OnPropertyChanged(); }
        }

        public string[] Categories
        {
            get => categories;
            set { if (Equals(categories, value)) return; categories = value; OnPropertyChanged(); }
        }

        public bool HideTitle 
        { 
            get => hideTitle ; 
            set
            {
                if (hideTitle == value) return;
                hideTitle = value;
                OnPropertyChanged();
            } 
        }

        public bool HideCostEstimateLink
        {
            get => hideCostEstimateLink;
            set
            {
                if (hideCostEstimateLink == value) return;
                hideCostEstimateLink = value;
                OnPropertyChanged();
            }
        }

        public bool HidePriorAuthorizationLink
        {
            get => hidePriorAuthorizationLink;
            set
            {
                if (hidePriorAuthorizationLink == value) return;
                hidePriorAuthorizationLink = value;
                OnPropertyChanged();
            }
        }

        private async Task InitializeModel(bool waitDownload)
        {
            // The REST client is resolved from the Autofac container on each call.
            var client = App.Container.Resolve<IRestClient>();
            try
            {
                HttpResponseMessage benefitsResponse = null;
                // The POST runs on the thread pool and asks for both networks at once. Its
                // response comes back through the captured variable.
                var task = Task.Run(async () =>
                {
                    benefitsResponse = await client.PostAsync(
                         UrlConstants.Benefits.GetBenefits,
                         new BenefitsRequestModel { Categories = Categories, Networks = new[] { "INN", "OON" } });

                });

                // When waitDownload is true, the caller's thread blocks until the request
                // finishes.
                if (waitDownload)
                {
                    task.Wait();
                }
                else
                {
                    await task;
                }

                // A null or non-success response leaves both lists unset. IsBusy is still cleared,
                // but DataIsUnavailable is not set.
                if (benefitsResponse != null && benefitsResponse.IsSuccessStatusCode)
                {
                    var benefits = JsonConvert.DeserializeObject<BenefitsResponseModel>(await benefitsResponse.Content.ReadAsStringAsync());
                    if (benefits?.Benefits != null)
                    {
                        // The plan type flag is stored on the shared user provider, where other
                        // views can read it.
                        UserProvider.Current.IsFirstCopayPlanType = benefits.IsFirstCopayPlanType;
                        
                        // This handler is given to every detail item so that one item's expand
                        // failure opens the global error modal.
                        Action expandErorHandler = async () => await Helpers.NavigationHelper.OpenGlobalErrorModal();

                        // The same benefit records are wrapped twice, once with "INN" and once
                        // with "OON". Select is deferred, so the items are created only when the
                        // sequence is enumerated.
                        ViewModel.INNBenefits = benefits.Benefits.Select(benefit =>
                            new BenefitDetailsViewModel("INN", GetBenefitViewModel, expandErorHandler)
                            {
                                Model = benefit
                            });
                        ViewModel.OONBenefits = benefits.Benefits.Select(benefit =>
                            new BenefitDetailsViewModel("OON", GetBenefitViewModel, expandErorHandler)
                            {
                                Model = benefit
                            });
						ExpandableBenefitListView.IsCopayNew = benefits.IsCopayNew;
					}
				}
            }
            catch(Exception e)
            {
                // Any failure in the request, the parsing or the list assignment marks the data
                // unavailable and shows the exception.
                ViewModel.DataIsUnavailable = true;
                ErrorHandlerService.ShowExceptionStackTrace(e);
            }
            finally
            {
                // The busy state is cleared on every path, whether the load succeeded, failed or
                // returned nothing.
                ViewModel.IsBusy = false;
            }
        }

        /// <summary>
        /// Each detail item calls this to load its details. When offline, it shows a reconnection
        /// popup and throws InternetConnectionException, and a non-success response returns null.
        /// </summary>
        private async Task<BenefitDetailsResponseModel> GetBenefitViewModel(BenefitDescriptionRequestModel requestModel)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new RecconectionConnectionBar());
                throw new InternetConnectionException();
            }
            
            var client = App.Container.Resolve<IRestClient>();
            var benefit = await client.PostAsync(UrlConstants.Benefits.GetBenefitDetails, requestModel);
            if (benefit.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<BenefitDetailsResponseModel>(await benefit.Content.ReadAsStringAsync());
            }

            return null;
            
        }

        void CostEstimateTapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            // TCNSelect is null on the TIER path, so the tap does nothing there. Otherwise the
            // same page is reset and pushed each time.
            if (TCNSelect != null)
            {
                TCNSelect.ResetValues();
                Application.Current.MainPage.Navigation.PushAsync (TCNSelect);
            }
        }

        void AuhtorizationGuidelinesTapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            // Each tap logs one download under both counters.
            Dictionary<string, string> attributes = new Dictionary<string, string>
            {
                { "totalDownloadAuthGuidelines", "1" },
                { "totalDownloads", "1" }
            };
            AnalyticProvider.Current.LogEvent("download_auth_guidelines", attributes);

            // The guidelines PDF opens through the system launcher, and the call is not awaited.
            Launcher.OpenAsync(new Uri("https://www.healthplan.example/-/media/files/portal/members/resourcecoordination.pdf"));
        }

    }
}
