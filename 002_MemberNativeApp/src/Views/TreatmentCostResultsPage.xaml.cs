/*
 * Shows treatment cost results for one treatment and member, with the page bound to a
 * TreatmentCostResultsViewModel that also receives the page. After construction, notification
 * banners are built on the UI thread from content dictionary entries. A mapping of message keys to
 * pipe-separated treatment ids picks the messages that apply, and per-key entries decide whether
 * each one is shown, can be closed and what color it has. Matching messages are wrapped in HTML
 * and passed to NotificationPanel, which is hidden when none match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Member.NativeApp.Content;
using Member.NativeApp.Models;
using Member.NativeApp.ViewModels;
using Member.NativeApp.ViewModels.TreatmentCost;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using iOS = Xamarin.Forms.PlatformConfiguration.iOS;
using System.Threading.Tasks;
using Member.NativeApp.Views.Controls;
using Member.NativeApp.Views.Componenets.TreatmentCost;

namespace Member.NativeApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TreatmentCostResultsPage : MemberBasePage
    {
		TreatmentCostResultsViewModel _viewModel;
		public TreatmentCostResultsViewModel ViewModel
		{
			get
			{
				return _viewModel;
			}
			set
			{
				// Assigning the same view model again returns early, so no change notification is
				// raised.
				if (object.Equals(_viewModel, value))
				{
					return;
				}
				_viewModel = value;
				OnPropertyChanged("ViewModel");
			}
		}

        public TreatmentCostResultsList ResultsList
		{
			get
			{
				return this.ResultsListComponent;
			}
		}

		public TreatmentCostResultsPage(SummaryViewModel treatment, MemberViewModel member)
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);
            // The chained assignment runs the ViewModel setter, raising its notification, before
            // BindingContext is set.
            BindingContext = ViewModel = new TreatmentCostResultsViewModel(treatment, member, this);
			// Loading is started without being awaited, so the constructor returns before any
			// banners exist.
			Task.Run(async () =>
			{
				await GetNotificationMessages();
			});
		}

		public void ResetScroll()
		{
			if (ScrollContainer != null)
			{
				// Jumps to the top without animation; the returned task is not awaited.
				ScrollContainer.ScrollToAsync(0, 0, false);
			}
		}

		public async Task GetNotificationMessages()
		{
			// The work is posted to the main thread because it changes NotificationPanel, so the
			// returned task completes once the work is posted, not once banners are added.
			Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
			{
				var notifications = new List<NotificationItem>();
				if (ViewModel != null && ViewModel.Treatment != null)
				{
					var notificationMessageToTreatmentMapping = JObject.Parse(ContentProvider.Current.Dictionaries.Dictionary.SelectToken("averageCost.treatmentNotifications.messageToTreatmentMapping").ToString());
					foreach (var messageToTreatmentMap in notificationMessageToTreatmentMapping)
					{
						// The id is compared as text with each pipe-separated entry, so a value of
						// "12|15" matches Id 15 but not Id 1.
						if (messageToTreatmentMap.Value.ToString().Split('|').Contains(ViewModel.Treatment.Id.ToString()))
						{
							// A lookup that returns its own key counts as a missing message, and
							// the enabled flag must equal "true" ignoring case.
							if (ContentProvider.Current.Dictionaries["averageCost.treatmentNotifications.notificationMessages." + messageToTreatmentMap.Key] != "averageCost.treatmentNotifications.notificationMessages." + messageToTreatmentMap.Key
								&& ContentProvider.Current.Dictionaries["averageCost.treatmentNotifications.notificationEnabled." + messageToTreatmentMap.Key].ToLower() == "true")
							{
								var notificationItemColor = Models.NotificationColor.Blue;
								var isClosable = true;

								// Only an explicit "false" turns off closing; any other value
								// leaves the banner closable.
								if (ContentProvider.Current.Dictionaries["averageCost.treatmentNotifications.closeEnabled." + messageToTreatmentMap.Key].ToLower() == "false")
								{
									isClosable = false;
								}

								// Any color other than red or yellow falls back to blue.
								switch (ContentProvider.Current.Dictionaries["averageCost.treatmentNotifications.notificationColor." + messageToTreatmentMap.Key].ToLower())
								{
									case "red":
										notificationItemColor = Models.NotificationColor.Red;
										break;
									case "yellow":
										notificationItemColor = Models.NotificationColor.Yellow;
										break;
									default:
										notificationItemColor = Models.NotificationColor.Blue;
										break;
								}
								// The message is placed in a span with fixed font settings and
								// text selection turned off.
								var html = $"<html><header><link href=\"https://fonts.googleapis.com/css?family=Source+Sans+Pro:600\" rel=\"stylesheet\" type=\"text/css\" /></header><body><span style=\"font-family: 'Source Sans Pro', sans-serif; font-size: 16px; font-weight: 600; -webkit-user-select: none;\">{ ContentProvider.Current.Dictionaries["averageCost.treatmentNotifications.notificationMessages." + messageToTreatmentMap.Key]}</span></body></html>";
								notifications.Add(new NotificationItem { Message = html, Color = notificationItemColor, CloseEnabled = isClosable });
								NotificationPanel.IsVisible = true;
							}
						}
					}

					if (NotificationPanel != null)
					{
						await NotificationPanel.AddItems(notifications);
					}
				}
				// With no matching messages, the panel is hidden.
				if (notifications == null || notifications.Count < 1)
				{
					NotificationPanel.IsVisible = false;
				}
			});
		}
	}
}
