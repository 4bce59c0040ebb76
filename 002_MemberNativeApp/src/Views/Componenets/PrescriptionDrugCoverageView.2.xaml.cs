using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrescriptionDrugCoverageView : ContentView
    {
        public PrescriptionDrugCoverageView()
        {
            // Loads the compiled XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
