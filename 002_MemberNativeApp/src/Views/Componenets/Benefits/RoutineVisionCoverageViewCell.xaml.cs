/*
 * Code-behind for a Xamarin.Forms view whose layout comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.Benefits
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RoutineVisionCoverageViewCell : ContentView
	{
		public RoutineVisionCoverageViewCell()
		{
			// Builds the XAML-defined controls, which don't exist until this runs.
			InitializeComponent();
		}
	}
}
