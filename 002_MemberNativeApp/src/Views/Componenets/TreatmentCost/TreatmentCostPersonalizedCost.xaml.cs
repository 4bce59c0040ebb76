using SELREBEX.Foundation.Member.DataContracts;
using Member.NativeApp.Common;
using Member.NativeApp.Content;
using Member.NativeApp.Views.TreatmentCost;
using Member.NativeApp.ViewModels.ChooseTreatments;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.TreatmentCost
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TreatmentCostPersonalizedCost : ContentView
    {
        public TreatmentCostPersonalizedCost()
        {
            // Builds the layout from the compiled XAML; named elements stay null until this call
            // runs.
            InitializeComponent();
        }
    }
}
