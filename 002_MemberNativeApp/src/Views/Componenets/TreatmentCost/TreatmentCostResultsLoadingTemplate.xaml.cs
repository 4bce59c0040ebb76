/*
 * A Xamarin.Forms content view whose layout comes entirely from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.TreatmentCost
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TreatmentCostResultsLoadingTemplate : ContentView
    {
        public TreatmentCostResultsLoadingTemplate()
        {
            // Builds the children declared in the XAML; without this call the view renders empty.
            InitializeComponent();
        }
    }
}
