/*
 * A list cell whose layout comes from compiled XAML.
 */
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.Claims.MedicalClaims
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UploadImageItemView : ViewCell
    {
        public UploadImageItemView()
        {
            // Builds the XAML-declared views; named elements are null before this call.
            InitializeComponent();
        }
    }
}
