/*
 * Code-behind of a claim details section; its layout comes wholly from its compiled XAML, and it
 * adds no behaviour.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.Claims
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimDetailsSectionView : ContentView
    {
        public ClaimDetailsSectionView()
        {
            InitializeComponent();
        }
    }
}
