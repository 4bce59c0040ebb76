/*
 * Builds a view that fetches the latest claim as soon as it is constructed and binds it through a
 * generic view model whose busy, no-data and unavailable flags drive the display. Its view-all
 * handler opens the claims page.
 */
using System;
using Autofac;
using Member.NativeApp.Constants;
using Member.NativeApp.Helpers;
using Member.NativeApp.RestClient;
using Member.NativeApp.Services;
using Member.NativeApp.ViewModels;
using Newtonsoft.Json;
using SELREBEX.Foundation.Member.DataContracts.Claims;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.Claims
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecentClaimView : ContentView
    {
        public GenericViewModel<LatestClaimEntryResponseModel> ViewModel { get; } = new GenericViewModel<LatestClaimEntryResponseModel>();

        public RecentClaimView()
        {
            InitializeComponent();
            BindingContext = ViewModel;
            // Not awaited, since constructors cannot await, so the request is still running when
            // the constructor returns.
            LoadLatestClaim();
        }

        private async void LoadLatestClaim()
        {
            try
            {
                ViewModel.IsBusy = true;
                var response = await App.Container.Resolve<IRestClient>().PostAsync(UrlConstants.Claims.GetLatestClaim, null);
                var model = JsonConvert.DeserializeObject<LatestClaimResponseModel>(await response.Content.ReadAsStringAsync());
                ViewModel.Model = model.LatestClaim;
                // A null claim means no claim exists, which is different from the failure case
                // below.
                ViewModel.HasNoData = model.LatestClaim == null;
            }
            catch (Exception e)
            {
                ViewModel.DataIsUnavailable = true;
                ErrorHandlerService.ShowExceptionStackTrace(e);
            }
            finally
            {
                // Cleared in finally so loading stops on success and failure alike.
                ViewModel.IsBusy = false;
            }
        }

        private void ViewAll_Clicked(object sender, EventArgs e)
        {
            NavigationHelper.RedirectToPage(typeof(ClaimsPage));
        }
    }
}
