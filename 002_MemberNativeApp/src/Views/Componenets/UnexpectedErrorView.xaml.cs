/*
 * Code-behind for a Xamarin.Forms view whose layout comes from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UnexpectedErrorView : ContentView
    {
        public UnexpectedErrorView()
        {
            // Builds the elements declared in XAML; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
