/*
 * Shows a treatment cost breakdown: the page hands the cost estimate response and the
 * domestic-network flag to a view model, which becomes its binding source.
 */
using Member.NativeApp.ViewModels;
using Member.NativeApp.ViewModels.TreatmentCost;
using SELREBEX.Foundation.Member.DataContracts.TCN.Response;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TreatmentCostBreakdownPage : MemberBasePage
    {
		private readonly TreatmentCostBreakdownViewModel viewModel;

		public TreatmentCostBreakdownPage(GetCostEstimatesResponseModel costModel, bool isDomesticNetwork)
		{
			InitializeComponent();
			// On iOS, page content is kept inside the safe area, clear of the notch and home
			// indicator.
			On<iOS>().SetUseSafeArea(true);

			viewModel = new TreatmentCostBreakdownViewModel(Navigation, costModel, isDomesticNetwork);
			BindingContext = viewModel;
		}
	}
}
