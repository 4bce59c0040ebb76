/*
 * Shows the detail view for one treatment cost estimate and any content-driven notices tied to
 * that treatment. The constructor builds and binds a TreatmentCostDetailsViewModel from the
 * treatment and entity, then starts notification loading without waiting for it.
 * GetNotificationMessages moves its work to the main thread and reads a message-to-treatment
 * mapping from the content dictionaries. Each message that matches, has text and is enabled
 * becomes a coloured HTML item in NotificationPanel.
 */
using Member.NativeApp.ViewModels;
using Member.NativeApp.ViewModels.TreatmentCost;
using Member.NativeApp.Services;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Member.NativeApp.Content;
using Member.NativeApp.Models;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json.Linq;

namespace Member.NativeApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TreatmentCostDetailsPage : MemberBasePage
    {
        private readonly TreatmentCostDetailsViewModel viewModel;

        public TreatmentCostDetailsPage(TreatmentEntityViewModel entity, SummaryViewModel treatment, MemberViewModel member)
        {
            InitializeComponent();
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);

            AnalyticProvider.Current.LogScreenView("TreatmentCostEstimateDetails");

            viewModel = new TreatmentCostDetailsViewModel(treatment, entity);

            // The flag is set before UpdateEntityData, so the refresh runs with the entity already
            // marked as being on the estimate-details page.
            entity.SetPageIsEstimateDetailsFlag();
            entity.UpdateEntityData();

            viewModel.Member = member;
            viewModel.Treatment = treatment;
            viewModel.AverageTotalOutOfPocketAmount = entity.AverageTotalOutOfPocketAmount;
            BindingContext = viewModel;

            // The constructor returns without waiting, so the page is bound and shown before any
            // notifications are added.
            Task.Run(async () =>
            {
                await GetNotificationMessages();
                return;
            });
        }

        public async Task GetNotificationMessages()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                List<NotificationItem> notifications = new List<NotificationItem>();
                if (viewModel != null && viewModel.Treatment != null)
                {
                    // Each property of the mapping object is a message key, and its value lists
                    // treatment ids separated by '|'. For example, a key with the value "12|40"
                    // matches a treatment whose Id is 40.
                    foreach (var message in JObject.Parse(ContentProvider.Current.Dictionaries.Dictionary.SelectToken("averageCost.treatmentNotifications.messageToTreatmentMapping").ToString()))
                    {
                        // A message is used only if its treatment id is listed, its text lookup
                        // does not just return the lookup key itself, and its enabled flag reads
                        // "true" in any letter case.
                        if (message.Value.ToString().Split('|').Contains(viewModel.Treatment.Id.ToString()) &&
                            ContentProvider.Current.Dictionaries["averageCost.treatmentNotifications.notificationMessages." + message.Key] != "averageCost.treatmentNotifications.notificationMessages." + message.Key &&
                             ContentProvider.Current.Dictionaries["averageCost.treatmentNotifications.notificationEnabled." + message.Key].ToLower() == "true")
                        {
                            NotificationColor notificationColor = NotificationColor.Blue;
                            bool closeEnabled = true;

                            // Closing stays allowed unless the content value is exactly "false",
                            // ignoring case.
                            if (ContentProvider.Current.Dictionaries["averageCost.treatmentNotifications.closeEnabled." + message.Key].ToLower() == "false") { closeEnabled = false; }
                            // Only "red" and "yellow" select those colours; any other value falls
                            // back to blue.
                            switch (ContentProvider.Current.Dictionaries["averageCost.treatmentNotifications.notificationColor." + message.Key].ToLower())
                            {
                                case "red":
                                    notificationColor = NotificationColor.Red;
                                    break;
                                case "yellow":
                                    notificationColor = NotificationColor.Yellow;
                                    break;
                                default:
                                    notificationColor = NotificationColor.Blue;
                                    break;
                            }
                            // The message text is placed inside a fixed-style span, so the same
                            // font, size and colour apply to every notice.
                            string htmlMessage = "<html><header><link href=\"https://fonts.googleapis.com/css?family=Source+Sans+Pro:600\" rel=\"stylesheet\" type=\"text/css\" /></header><body><span style=\"color: #3a3a3a; font-family: 'Source Sans Pro', sans-serif; font-size: 16px; font-weight: 600; -webkit-user-select: none;\">" + ContentProvider.Current.Dictionaries["averageCost.treatmentNotifications.notificationMessages." + message.Key] + "</span></body></html>";
                            notifications.Add(new NotificationItem { Message = htmlMessage, Color = notificationColor, CloseEnabled = closeEnabled });
                            NotificationPanel.IsVisible = true;
                        }
                    }
                    if (NotificationPanel != null)
                    {
                        await NotificationPanel.AddItems(notifications);
                    }
                }
                // This also runs when the treatment is null, because the list is then empty and
                // the panel is hidden.
                if (notifications == null || notifications.Count < 1) { NotificationPanel.IsVisible = false; }

            });
        }
    }
}
