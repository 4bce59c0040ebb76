/*
 * Builds a routine vision coverage panel backed by a view model that receives the current user's
 * eligible members, a REST client from the app container and the routine vision URL.
 */
using System.Linq;
using Autofac;
using Member.NativeApp.Constants;
using Member.NativeApp.RestClient;
using Member.NativeApp.Services;
using Member.NativeApp.ViewModels;
using Member.NativeApp.ViewModels.Benefits;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.Benefits
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RoutineVisionCoverageView : ContentView
	{
		public RoutineVisionCoverageView()
		{
			InitializeComponent();

			// Individual plans hide the member picker block.
			if (UserProvider.Current.IsIndividualPlan)
				PickerBlock.IsVisible = false;

			// Select is deferred, so the members are wrapped only when the view model enumerates
			// them.
			var memberViewModels = UserProvider.Current.ExtendedProfile.CoreEligibility.Members.Select(x => new MemberViewModel(x, true));
			BindingContext = new RoutineVisionCoverageViewModel(memberViewModels, App.Container.Resolve<IRestClient>(), UrlConstants.Benefits.GetRoutineVision);
		}
	}
}
