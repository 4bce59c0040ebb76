/*
 * Loads a benefit catalog when the view is built and shows one entry per category. The constructor
 * binds a busy view model, then starts InitializeModel without awaiting it. InitializeModel posts
 * to the catalog URL, reduces the benefits to the first per category sorted by category, and
 * stores the result in the model. A failure marks the data unavailable, and the busy flag is
 * cleared either way. Tapping an entry opens the category page for that entry's category.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using SELREBEX.Foundation.Member.DataContracts.Benefits;
using Member.NativeApp.Constants;
using Member.NativeApp.RestClient;
using Member.NativeApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Newtonsoft.Json;
using Member.NativeApp.Helpers;
using Autofac;
using Member.NativeApp.Validation;
using Member.NativeApp.Services;
using System;

namespace Member.NativeApp.Views.Componenets.Benefits
{    
    [XamlCompilation(XamlCompilationOptions.Compile)]    
    public partial class MedicalBenefitsListView : ContentView
    {
        GenericViewModel<BenefitCatalogResponseModel> viewModel;

        public GenericViewModel<BenefitCatalogResponseModel> ViewModel
        {
            get => viewModel;
            set
            {
                // Assigning the same instance again raises no property-changed notification.
                if (Equals(viewModel, value))
                    return;

                viewModel = value;
                OnPropertyChanged(nameof(ViewModel));
            }
        }

        public MedicalBenefitsListView()
        {
            InitializeComponent();

            GenericViewModel<BenefitCatalogResponseModel> viewModel = new GenericViewModel<BenefitCatalogResponseModel>() { IsBusy = true };
            this.ViewModel = viewModel;
            this.BindingContext = viewModel;

            // Not awaited, so it runs only until its first await; ViewModel is assigned above,
            // because the catch and finally write to it even when the request fails at once.
            InitializeModel();
        }

        public async Task InitializeModel()
        {
            IRestClient client = App.Container.Resolve<IRestClient>();

            try
            {
                var response = await client.PostAsync(UrlConstants.Benefits.GetCatalog, string.Empty);

                // A non-success status leaves Model unset and DataIsUnavailable false, so only
                // IsBusy changes.
                if (response.IsSuccessStatusCode)
                {
                    string content = await response.Content.ReadAsStringAsync();
                    var res = JsonConvert.DeserializeObject<BenefitCatalogResponseModel>(content);

                    // The status checked here is inside the response body, so it can signal
                    // unavailability even when HTTP succeeded; throwing sends it to the catch
                    // below.
                    if (res.StatusCode == HttpStatusCode.ServiceUnavailable)
                    {
                        throw new Exception("Server is unavailable");
                    }            
                    if (res?.Benefits != null)
                    {
                        // For categories B, A, B in that order, this yields A then the first B, so
                        // later entries of a category are dropped.
                        var query = (from benefit in res.Benefits 
                        group benefit by benefit.Category
                        into x select x.First()).OrderBy(x => x.Category).ToList();
                        res.Benefits = query;
                        ViewModel.Model = res;
                    }
                }
            }
            catch (Exception ex)
            {
                ViewModel.DataIsUnavailable = true;
                Services.ErrorHandlerService.ShowExceptionStackTrace(ex);
            }
            finally
            {
                // Runs after success, failure or an unset model, so the busy state always ends.
                ViewModel.IsBusy = false;
            }
        }

        private void ListView_ItemTapped(object sender, EventArgs e)
        {
            // A sender whose BindingContext is not a catalog entry gives null, and the tap is
            // ignored.
            var item = (sender as View).BindingContext as BenefitCatalogEntryResponseModel;
            if (item != null)
            {
                NavigationHelper.RedirectToPage(typeof(BenefitCategoryPage),
                    new PositionalParameter(0, item.Category));
            }
        }
    }
}
