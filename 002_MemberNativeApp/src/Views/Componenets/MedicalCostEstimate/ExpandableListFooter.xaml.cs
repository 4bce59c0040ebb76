/*
 * Code-behind for a view compiled from XAML at build time; its constructor only loads that layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.MedicalCostEstimate
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpandableListFooter : ContentView
    {
        public ExpandableListFooter()
        {
            // Creates the child views declared in the XAML; without it the view stays empty.
            InitializeComponent();
        }
    }
}
