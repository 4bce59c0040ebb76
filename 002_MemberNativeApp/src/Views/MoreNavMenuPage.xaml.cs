/*
 * Provides a slide-over menu that enters from the right and binds to an AdditionalMenuViewModel.
 * Tapping a list item passes that item's page name to NavigationHelper for redirection. The
 * handlers for signing out, calling customer service and finding providers each log an analytics
 * event first and then act, so the event is counted even when the action does nothing or fails.
 */
using System;
using System.Collections.Generic;
using SELREBEX.Foundation.Member.DataContracts.Content;
using Member.NativeApp.Content;
using Member.NativeApp.Converters;
using Member.NativeApp.Helpers;
using Member.NativeApp.Services;
using Member.NativeApp.ViewModels;
using Rg.Plugins.Popup.Events;
using SlideOverKit;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MoreNavMenuPage : SlideMenuView
	{
		public MoreNavMenuPage()
		{
			InitializeComponent();

			WidthRequest = 230;
			IsFullScreen = true;
			MenuOrientations = MenuOrientation.RightToLeft;

			BackgroundColor = Color.White;
			// The backdrop behind the menu is black at 50% alpha, which dims the page underneath.
			BackgroundViewColor = new Color(0, 0, 0, 0.5);
			BindingContext = new AdditionalMenuViewModel();

			MenuItemsListView.ItemTapped += (sender, e) =>
			{
				// Each tapped item must implement IMenuItem, or this cast throws.
				SelectMenuItem(((IMenuItem)e.Item).Page_Name);
			};

			if (Device.RuntimePlatform == "iOS")
			{
				// Adds the safe-area insets so the header and the sign-out row clear the top and
				// bottom screen edges. For example, an upper inset of 44 gives a top padding of
				// 60.
				Header.Padding = new Thickness(20, StyleHelper.SafeAreaUpperInset + 16, 20, 0);
				SignOutRow.Padding = new Thickness(0, 10, 0, StyleHelper.SafeAreaBottomInset + 10);
			}
		}

		private void SelectMenuItem(string pageName)
		{
			NavigationHelper.RedirectToPage(pageName);
		}

		private void SignOutHandler(object sender, EventArgs e)
		{
			AnalyticProvider.Current.LogEvent("SignOut", "totalSignOuts", "1");

			// The menu is hidden before the session ends and the start page is pushed.
			HideWithoutAnimations();

			SessionManager.Instance.EndTrackSession();

			Navigation.PushAsync(NavigationHelper.GetStartPage(false));
		}

		private void CallUsButton_Clicked(object sender, EventArgs e)
		{
			AnalyticProvider.Current.LogEvent("call_us", "totalCallUs", "1");

			var number = UserProvider.Current?.ExtendedProfile?.CoreEligibility?.CustSvcInfo?.LocalPhoneNum;
			// No local customer-service number means nothing is dialed and "call_SELREBEX" is not
			// logged; "call_us" is still counted.
			if (string.IsNullOrEmpty(number))
				return;

			AnalyticProvider.Current.LogEvent("call_SELREBEX");

			PhoneDialer.Open(number);
		}

		private void FindProvidersLink_Tapped(object sender, EventArgs e)
		{
			AnalyticProvider.Current.LogEvent(
				"find_providers",
				new Dictionary<string, string>
				{
					{ "totalFindProviders", "1" },
					{ "totalExitLinks", "1" }
				});

			try
			{
				// The catch only sees failures raised before the launch is started, such as a
				// missing dictionary key or a malformed URI. In those cases
				// "launch_external_finddoc" is not logged.
				Launcher.OpenAsync(new Uri(ContentProvider.Current.Dictionaries["additionalMenu.findProvidersLinkURL"]));
				AnalyticProvider.Current.LogEvent("launch_external_finddoc");
			}
			catch (Exception ex)
			{
				ErrorHandlerService.ShowExceptionStackTrace(ex, null);
			}
		}
	}
}
