/*
 * A Xamarin.Forms content view whose layout comes from its compiled XAML, which the constructor
 * loads.
 */
namespace Member.NativeApp.Views.Componenets.Benefits {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class BenefitDescription : Xamarin.Forms.ContentView {
        
        public BenefitDescription() {
            // Builds the elements declared in the XAML, so this call must come before the view's
            // content is used.
            this.InitializeComponent();
        }
    }
}
