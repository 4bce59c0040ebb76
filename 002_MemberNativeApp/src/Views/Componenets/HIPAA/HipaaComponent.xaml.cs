/*
 * A reusable Xamarin.Forms view whose content comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.HIPAA {

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HipaaComponent : ContentView {

        public HipaaComponent() {
            // Without this call the XAML-declared content is never built.
            InitializeComponent();
        }
    }
}
