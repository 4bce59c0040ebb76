using Member.NativeApp.Models;
using Member.NativeApp.Views.Constants;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.Benefits.DeductiblesVariations
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FamilyWithAggregateDeductibleView : ContentView
    {
        /// <summary>
        /// Code-behind for the XAML family aggregate deductible section; its layout and bindings
        /// are declared in the XAML file.
        /// </summary>
        public FamilyWithAggregateDeductibleView()
        {
            // Loads the compiled XAML; named elements stay null until this call returns.
            InitializeComponent();
        }
    }
}
