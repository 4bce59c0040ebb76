/*
 * Backs a reusable Xamarin.Forms view whose layout and content come entirely from its compiled
 * XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.TreatmentCost
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TreatmentCostAverageCost : ContentView
    {
        /// <summary>
        /// InitializeComponent builds the XAML children; without it the view would render empty.
        /// </summary>
        public TreatmentCostAverageCost() => InitializeComponent();
    }
}
