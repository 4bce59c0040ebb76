using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.TreatmentCost
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TreatmentCostPersonalizedCost : Xamarin.Forms.ContentView
    {
        public TreatmentCostPersonalizedCost ()
        {
            // Builds the children defined in markup; named elements stay null until then.
            InitializeComponent ();
        }
    }
}
