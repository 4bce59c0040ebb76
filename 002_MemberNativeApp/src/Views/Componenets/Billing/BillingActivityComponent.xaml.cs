/*
 * Loads and shows the member's billing activity. The constructor binds a new view model and starts
 * an async request to the billing activity endpoint, whose result fills the model's Activities.
 * The view model's busy and unavailable flags track loading and failure. Filter buttons are added
 * once the request ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using SELREBEX.Foundation.Member.DataContracts.Billing.Activitites;
using FreshEssentials;
using Member.NativeApp.Constants;
using Member.NativeApp.RestClient;
using Member.NativeApp.Services;
using Member.NativeApp.ViewModels.Billing;
using Member.NativeApp.Views.Controls;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.Billing
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BillingActivityComponent : ContentView
	{
		BillingActivitiesViewModel viewModel;

		public BillingActivityComponent()
		{
			InitializeComponent();

			BindingContext = viewModel = new BillingActivitiesViewModel();

			Initialize();
		}

		/// <summary>
		/// Async void, so the constructor returns before loading ends, and exceptions raised here
		/// are caught by this method's own catch block.
		/// </summary>
		private async void Initialize()
		{
			try
			{
				viewModel.IsBusy = true;

				var httpResponseMessage = await App.Container.Resolve<IRestClient>().PostAsync(UrlConstants.Billing.GetBillingActivity, null);

				// A non-success HTTP status leaves Activities unchanged and does not set
				// DataIsUnavailable.
				if (httpResponseMessage.IsSuccessStatusCode)
				{
					var billingActivityResponseModel = JsonConvert.DeserializeObject<BillingActivityResponseModel>(await httpResponseMessage.Content.ReadAsStringAsync());

					// A NotFound status inside the JSON body counts as a failure and sends control
					// to the catch block.
					if (billingActivityResponseModel.StatusCode == System.Net.HttpStatusCode.NotFound)
						throw new Exception("Billing activity is not found");

					viewModel.Activities = ((billingActivityResponseModel.Transactions != null) && (billingActivityResponseModel.Transactions.Any())) ? billingActivityResponseModel.Transactions.ToList() : new List<ActivityResponseModel>();
				}
			}
			catch (Exception exc)
			{
				viewModel.DataIsUnavailable = true;
				ErrorHandlerService.ShowExceptionStackTrace(exc);
			}
			finally
			{
				viewModel.IsBusy = false;
			}

			// Reached whether loading succeeded or failed.
			TypeOfActivities.SegmentedButtons.Add(new SegmentedButton { Title = "All" });
			TypeOfActivities.SegmentedButtons.Add(new SegmentedButton { Title = "Statements" });
			TypeOfActivities.SegmentedButtons.Add(new SegmentedButton { Title = "Payments" });
		}
	}
}
