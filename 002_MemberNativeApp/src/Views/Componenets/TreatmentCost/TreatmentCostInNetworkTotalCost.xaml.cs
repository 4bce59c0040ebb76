/*
 * Code-behind for a Xamarin.Forms view whose layout is declared in XAML and compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.TreatmentCost
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TreatmentCostInNetworkTotalCost : ContentView
    {
        public TreatmentCostInNetworkTotalCost()
        {
            // Builds the XAML-declared elements; without this call the view shows nothing.
            InitializeComponent();
        }
    }
}
