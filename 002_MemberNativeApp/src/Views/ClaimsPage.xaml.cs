/*
 * Loads the signed-in user's claims from the past year and fills a claims search view model with
 * them, along with member and status filter lists. The constructor creates the view model with
 * IsBusy set and starts InitializeModel without awaiting it, so the page appears while the request
 * runs. InitializeModel posts the member keys to the claims list endpoint, deserializes the JSON
 * reply, attaches display names and builds the filters. A link handler logs analytics and opens
 * the host site.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Autofac;
using SELREBEX.Foundation.Member.DataContracts.Claims;
using Member.NativeApp.Constants;
using Member.NativeApp.Helpers;
using Member.NativeApp.Models.RestModels;
using Member.NativeApp.RestClient;
using Member.NativeApp.Services;
using Member.NativeApp.Views.Controls;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;


namespace Member.NativeApp.Views
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimsPage : BaseMenuContainerPage
    {
        ViewModels.Claims.ClaimsSearchViewModel _viewModel;

        public new ViewModels.Claims.ClaimsSearchViewModel ViewModel
        {
            get => _viewModel;
            set
            {
                // Assigning the same instance again raises no PropertyChanged.
                if (Equals(_viewModel, value)) return;
                _viewModel = value;
                OnPropertyChanged();
            }
        }

        public ClaimsPage()
        {
            InitializeComponent();
            
            On<iOS>().SetUseSafeArea(true);
            AnalyticProvider.Current.LogScreenView("ClaimDetails");

            SlideMenu = GetSlideMenuView();
            // BindingContext and ViewModel refer to one instance, so bindings see every later
            // change made through ViewModel.
            BindingContext = ViewModel = new ViewModels.Claims.ClaimsSearchViewModel
            {
                IsBusy = true
            };

            // Not awaited; failures inside the request are handled by its own catch block.
            InitializeModel();
        }

        private async Task InitializeModel()
        {
            // Prior-eligibility users skip the request, so the result and filter lists are never
            // set.
            if (UserProvider.Current.IsPriorEligibility)
            {
                ViewModel.IsBusy = false;
                return;
            }

            IRestClient restClient = App.Container.Resolve<IRestClient>();
            try
            {
                IEnumerable<string> memeCKs = UserProvider.Current.ExtendedProfile.CoreEligibility.Members?.Select(m => m.MemeCk);
                // The date window runs from one year before the current local time up to now.
                var res = await restClient.PostAsync(UrlConstants.Claims.GetClaimList, new ClaimsListRequestModel
                {
                    StartDate = DateTime.Now.AddYears(-1),
                    EndDate = DateTime.Now,
                    MemeCks = memeCKs
                });
                if (res.IsSuccessStatusCode)
                {
                    string content = await res.Content.ReadAsStringAsync();
                    var response = JsonConvert.DeserializeObject<ClaimsListMuleResponseModel>(content);
                    // Keeps members whose Privacy flag is true; only these get names attached
                    // below.
                    var nonPrivacyMembers = UserProvider.Current.ExtendedProfile.CoreEligibility.Members.Where(m => m.Privacy);
                    if (response?.ClaimLists != null && response.ClaimLists.Any())
                    {
                        foreach (var claim in response.ClaimLists)
                        {
                            var member = nonPrivacyMembers.FirstOrDefault(m => m.MemeCk == claim.MemeCk);
                            // FName "Ann" with MidInitial "Marie" gives "Ann M."; a blank initial
                            // gives "Ann"; a claim with no matching member gets an empty name.
                            claim.MemberName = $"{member?.FName}{(string.IsNullOrWhiteSpace(member?.MidInitial) ? string.Empty : $" {member.MidInitial[0]}.")}";
                        }
                        // One filter entry per distinct name, taken from the first claim with that
                        // name; unmatched claims share one empty-named entry.
                        ViewModel.MembersFilter = response.ClaimLists.GroupBy(c => c.MemberName).Select(c => c.First())
                            .Select(c => new ViewModels.Claims.ClaimsFilterViewModel
                            {
                                Title = c.MemberName,
                            });
                        ViewModel.StatusFilter = new List<ViewModels.Claims.ClaimsFilterViewModel>
                              {
                                  new ViewModels.Claims.ClaimsFilterViewModel{ Status = "Paid", Title = "Paid" },
                                  new ViewModels.Claims.ClaimsFilterViewModel{ Status = "Processing", Title = "Processing" },
                                  new ViewModels.Claims.ClaimsFilterViewModel{ Status = "Denied", Title = "Denied" },
                              };
                        // Each ToList builds a separate list, so changing the filtered or
                        // displayed list leaves the full result intact, though the claim objects
                        // are shared.
                        ViewModel.SearchResult = response.ClaimLists.ToList();
                        ViewModel.FilteredSearchResult = response.ClaimLists.ToList();
                        ViewModel.ContentForDisplaying = response.ClaimLists.ToList();
                    }
                    // True when any member has Privacy false; set only on a successful status
                    // code.
                    ViewModel.HasPrivacyRestricitons =
                        UserProvider.Current.ExtendedProfile.CoreEligibility.Members.Any(m => !m.Privacy);
                    AnalyticProvider.Current.LogEvent("view_claims_overview", "totalViewClaims", "1");
                }
            }
            catch (Exception e)
            {
                // On any exception the page is popped from the main page's stack before the global
                // error modal opens.
                await Application.Current.MainPage.Navigation.PopAsync();
                await NavigationHelper.OpenGlobalErrorModal();
                ErrorHandlerService.ShowExceptionStackTrace(e);
            }
            finally
            {
                ViewModel.IsBusy = false;
            }
        }



        private void WebsiteLink_Tapped(object sender, EventArgs e)
        {
            Dictionary<string, string> analytics = new Dictionary<string, string>();
            analytics.Add("totalWebsiteTapped", "1");
            analytics.Add("totalExitLinks", "1");
            AnalyticProvider.Current.LogEvent("redirect_to_web_site_link", analytics);
            // The launch is not awaited, so the handler returns at once.
            Launcher.OpenAsync(new Uri(UrlConstants.Host));
        }
    }
}
