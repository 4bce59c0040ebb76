/*
 * Backs a list cell whose layout is defined in XAML and compiled at build time.
 */
using Member.NativeApp.Views.Controls;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.MedicalCostEstimate
{
    [XamlCompilation(XamlCompilationOptions.Compile)]    
    public partial class CheckBoxLabelItemView : ViewCell
    {
        public CheckBoxLabelItemView()
        {
            // Builds the XAML-defined children; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
