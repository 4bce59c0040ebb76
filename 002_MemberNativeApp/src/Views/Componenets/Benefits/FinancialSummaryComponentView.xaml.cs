/*
 * Loads the member's financial summary as soon as the view is built and shows the deductible
 * layout that matches the plan type in the response. The constructor binds a shared generic view
 * model and starts the load, which resolves a REST client from the app container, posts to the
 * financial summary endpoint, deserializes the JSON, zeroes NaN progress values, logs an analytics
 * event and then fills ContentFrame. IsBusy covers the whole request, and any exception sets
 * DataIsUnavailable and goes to the error handler service.
 */
using SELREBEX.Foundation.Member.DataContracts.Benefits;
using SELREBEX.Foundation.Member.DataContracts.Json;
using Member.NativeApp.Constants;
using Member.NativeApp.RestClient;
using Member.NativeApp.Services;
using Member.NativeApp.ViewModels;
using System;
using System.Net;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using Autofac;
using Formatting = Newtonsoft.Json.Formatting;
using Newtonsoft.Json;

namespace Member.NativeApp.Views.Componenets.Benefits
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FinancialSummaryComponentView : ContentView
    {
        /// <summary>
        /// The same instance is this view's binding context and is handed to whichever variation
        /// view is placed in ContentFrame, so both read one Model.
        /// </summary>
        private GenericViewModel<FinancialSummaryResponseModel> viewModel;

        public FinancialSummaryComponentView()
        {
            InitializeComponent();
            BindingContext = viewModel = new GenericViewModel<FinancialSummaryResponseModel>();
            // InitializeModel is async void, so the constructor returns before any data arrives,
            // and its errors are caught inside it rather than reaching the caller.
            InitializeModel();
        }

        async void InitializeModel()
        {

            try
            {
                viewModel.IsBusy = true;

                var restClient = App.Container.Resolve<IRestClient>();

                // The request carries no body (null content).
                var result = await restClient.PostAsync(UrlConstants.Benefits.GetFinancialSummary, null);

                // On a non-success status nothing is shown and DataIsUnavailable is not set; only
                // the finally block runs, clearing IsBusy.
                if (result.IsSuccessStatusCode)
                {
                    var model = JsonConvert.DeserializeObject<FinancialSummaryResponseModel>(await result.Content.ReadAsStringAsync());

                    // A successful HTTP response can still report NotFound in its body; throwing
                    // sends that case to the catch block so the view is marked unavailable.
                    if (model.StatusCode == HttpStatusCode.NotFound)
                    {
                        throw new Exception("Medical product is not found");
                    }

                    // Runs before Model is assigned, so bindings never receive a NaN progress
                    // value.
                    HandleNaNValuesInProgress(model);

                    AnalyticProvider.Current.LogEvent("view_dashboard");

                    viewModel.Model = model;


                    // A Type that matches no case leaves ContentFrame unchanged while Model is
                    // still set.
                    switch (model.Type)
                    {
                        case "individualWithDed":
                            ContentFrame.Content = new Member.NativeApp.Views.Componenets.Benefits.DeductiblesVariations.IndividualWithDeductiblesView()
                            {
                                BindingContext = viewModel
                            };

                            break;

                        case "familyWithEmbeddedDed":
                            ContentFrame.Content = new Member.NativeApp.Views.Componenets.Benefits.DeductiblesVariations.FamilyWithEmbeddedDeductiblesView()
                            {
                                BindingContext = viewModel
                            };

                            break;

                        case "familyWithAggregateDed":
                            ContentFrame.Content = new Member.NativeApp.Views.Componenets.Benefits.DeductiblesVariations.FamilyWithAggregateDeductibleView()
                            {
                                BindingContext = viewModel
                            };

                            break;

                        case "noDedNoCopay":
                            ContentFrame.Content = new Member.NativeApp.Views.Componenets.Benefits.DeductiblesVariations.NoDeductiblesNoCopayFirstView()
                            {
                                BindingContext = viewModel
                            };

                            break;

                        case "familyCopayFirstNew":
                        // The older and "New" type values share one view; these two views take the
                        // view model through their constructor instead of a BindingContext
                        // initializer.
                        case "familyCopayFirst":
                            ContentFrame.Content = new Member.NativeApp.Views.Componenets.Benefits.DeductiblesVariations.FamilyCopayFirstView(viewModel);
                            break;

                        case "individualCopayFirstNew":
                        case "individualCopayFirst":
                            ContentFrame.Content = new Member.NativeApp.Views.Componenets.Benefits.DeductiblesVariations.IndividualCopayFirstView(viewModel);
                            break;
                    }


                }

                // Returning inside try still runs the finally block, so IsBusy is reset on success
                // too.
                return;
            }
            catch (Exception ex)
            {
                viewModel.DataIsUnavailable = true;
                ErrorHandlerService.ShowExceptionStackTrace(ex);
            }
            finally
            {
                viewModel.IsBusy = false;
            }
        }

        /// <summary>
        /// Collects the four in-network and four out-of-network deductible entries into one array;
        /// a missing network section yields null entries through ?., which the loop skips. A
        /// Progress of NaN becomes 0, while 0.4 or null stays as it is.
        /// </summary>
        private void HandleNaNValuesInProgress(FinancialSummaryResponseModel model)
        {
            if (model is null)
            {
                return;
            }
            
            var parameters = new[] { model.InNetworkDeductibles?.FamilyDeductible, model.InNetworkDeductibles?.FamilyOutOfPocketMax, model.InNetworkDeductibles?.IndividualDeductible, model.InNetworkDeductibles?.IndividualOutOfPocketMax,
                                     model.OutOfNetworkDeductibles?.FamilyDeductible, model.OutOfNetworkDeductibles?.FamilyOutOfPocketMax, model.OutOfNetworkDeductibles?.IndividualDeductible, model.OutOfNetworkDeductibles?.IndividualOutOfPocketMax};

            foreach (var deductible in parameters)
            {
                if (!(deductible is null))
                {
                    if (deductible.Progress.HasValue)
                    {
                        deductible.Progress = double.IsNaN(deductible.Progress.Value) ? new double?(0) : deductible.Progress;
                    }
                }

            }
        }
    }
}
