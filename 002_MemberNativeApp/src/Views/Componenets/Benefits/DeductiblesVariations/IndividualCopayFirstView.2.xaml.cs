using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.Benefits.DeductiblesVariations
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IndividualCopayFirstView : ContentView
    {
        /// <summary>
        /// Code-behind only; layout and bindings come from the compiled XAML.
        /// </summary>
        public IndividualCopayFirstView()
        {
            // Must run first so the XAML-declared elements exist before use.
            InitializeComponent();
        }
    }
}
