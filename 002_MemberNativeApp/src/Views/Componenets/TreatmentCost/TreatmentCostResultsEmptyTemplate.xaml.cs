/*
 * A Xamarin.Forms view with its layout in compiled XAML and no logic of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.TreatmentCost
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TreatmentCostResultsEmptyTemplate : ContentView
    {
        public TreatmentCostResultsEmptyTemplate()
        {
            // Builds the elements declared in the paired XAML; skipping this call leaves the view
            // empty.
            InitializeComponent();
        }
    }
}
