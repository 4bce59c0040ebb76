using System.Reactive.Linq;
using Member.NativeApp.Helpers;
using Member.NativeApp.ViewModels.Benefits;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Member.NativeApp.Views.Componenets.Benefits.DeductiblesVariations
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FamilyWithEmbeddedDeductiblesView : ContentView
    {
        /// <summary>
        /// Code-behind for the family plan with embedded deductibles; layout, tooltips and bindings
        /// come from the compiled XAML.
        /// </summary>
        public FamilyWithEmbeddedDeductiblesView()
        {
            InitializeComponent();

            // Runs after InitializeComponent, so this grey overrides any background set in XAML
            // for the three sections.
            this.OOPLayout.BackgroundColor = Color.FromHex("#E5E5E5");
            this.InNetworkLayout.BackgroundColor = Color.FromHex("#E5E5E5");
            this.OutOfNetworkLayout.BackgroundColor = Color.FromHex("#E5E5E5");
        }
    }
}
