using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.Benefits.DeductiblesVariations
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoDeductiblesNoCopayFirstView : ContentView
    {
        public NoDeductiblesNoCopayFirstView()
        {
            // Loads the compiled XAML layout; named elements from the markup are null until this
            // has run.
            InitializeComponent();
        }
    }
}
