/*
 * Home-screen billing card that fetches billing activity with a body-less POST, binds the
 * deserialized result to a generic view model, and wires a tooltip and a details button. The
 * constructor starts the load without awaiting it, so the view shows before data arrives. IsBusy
 * brackets the request, and any failure sets DataIsUnavailable.
 */
using System;
using System.Net.Http;
using Autofac;
using SELREBEX.Foundation.Member.DataContracts.Billing.Activitites;
using Member.NativeApp.Constants;
using Member.NativeApp.Content;
using Member.NativeApp.Helpers;
using Member.NativeApp.RestClient;
using Member.NativeApp.Services;
using Member.NativeApp.ViewModels;
using Member.NativeApp.Views.Tooltips;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.Billing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeBillingSectionView : ContentView
    {
        /// <summary>
        /// Also the BindingContext, so changes to its properties reach the XAML bindings.
        /// </summary>
        private GenericViewModel<BillingActivityResponseModel> viewModel;

        public HomeBillingSectionView()
        {
            InitializeComponent();
            // The view model must exist before Initialize runs, because Initialize writes its
            // flags and Model.
            BindingContext = viewModel = new GenericViewModel<BillingActivityResponseModel>();
            Initialize();
        }
        
        /// <summary>
        /// Declared async void because the constructor cannot await it; errors from the request and
        /// parsing are caught below.
        /// </summary>
        async void Initialize()
        {
            OpenDetailsButton.Clicked += OpenDetailsButton_Clicked;

            try
            {
                viewModel.IsBusy = true;
                var response = await App.Container.Resolve<IRestClient>().PostAsync(UrlConstants.Billing.GetBillingActivity, null);

                // A non-success status sets DataIsUnavailable so the error message is shown.
                if (response.IsSuccessStatusCode)
                {
                    var str = await response.Content.ReadAsStringAsync();
                    var billingActivity = JsonConvert.DeserializeObject<BillingActivityResponseModel>(str); 

                    // A not-found status inside the response body is thrown on purpose, so the
                    // catch marks the data as unavailable.
                    if (billingActivity.StatusCode == System.Net.HttpStatusCode.NotFound)
                    {
                        throw new Exception("Billing activity is not found");
                    }

                    // Model is assigned only when a current balance is present; otherwise the card
                    // shows "N/A" and hides the overdue block instead of the error state.
                    if (billingActivity != null && billingActivity.Balance?.CurrentBalance != null)
                    {
                        viewModel.Model = billingActivity;
                    }
                    else
                    {
                        CurrentBalance.Text = "N/A";
                        PaymentOverdueBlock.IsVisible = false;
                    }
                }
                else
                {
                    viewModel.DataIsUnavailable = true;
                }
            }
            catch (Exception e)
            {
                viewModel.DataIsUnavailable = true;
                ErrorHandlerService.ShowExceptionStackTrace(e);
            }
            finally
            {
                // Runs on success, failure and exception alike, so the busy state always ends.
                viewModel.IsBusy = false;
            }

            // Added after the load, whatever its outcome.
            BallanceTooltipIcon.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    await NavigationHelper.OpenModal(new DescriptionTooltip(ContentProvider.Current.Dictionaries["billing.homeBillingComponent.homeBillingTooltipDescription"], null, "CLOSE") { Title = ContentProvider.Current.Dictionaries["billing.homeBillingComponent.currentBalanceTitle"] });
                })
            });
        }

        private void OpenDetailsButton_Clicked(object sender, EventArgs e)
        {
            NavigationHelper.RedirectToPage(typeof(BillingLandingPage));
        }
    }
}
