/*
 * Code-behind for a Xamarin.Forms content view whose layout comes entirely from its compiled XAML.
 */
using Member.NativeApp.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserInfoSectionView : ContentView
    {
        public UserInfoSectionView()
        {
            // Builds the elements declared in the XAML; without this call the view shows nothing.
            InitializeComponent();
        }
    }
}
