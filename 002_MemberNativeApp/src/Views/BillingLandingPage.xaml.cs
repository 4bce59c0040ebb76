/*
 * Code-behind for a billing page that loads its XAML, turns on iOS safe-area layout, and sets a
 * bindable flag when the current user's plan name matches one fixed plan name.
 */
using System;
using SELREBEX.Foundation.Member.DataContracts;
using Member.NativeApp.Services;
using Member.NativeApp.ViewModels.Billing;
using Member.NativeApp.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BillingLandingPage : MemberBasePage
	{
        bool xy;
		public bool IsNotificationVisible
		{
		    get => xy;
		    set
		    {
		        // Returning early on an unchanged value keeps bindings from getting a redundant
		        // change notification.
		        if (xy == value)
		        {
		            return;
		        }
		        xy = value;
		        OnPropertyChanged("IsNotificationVisible");
		    }
		}

		private readonly string exceptPlan = "Child Health Plus";

        public BillingLandingPage()
        {
            InitializeComponent();
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
            // The string Equals comparison is ordinal and case-sensitive, so only an exact match
            // sets the flag true.
            IsNotificationVisible = UserProvider.Current.ExtendedProfile.CoreEligibility.Plan.IdPlanName.Equals(exceptPlan);
        }
	}
}
