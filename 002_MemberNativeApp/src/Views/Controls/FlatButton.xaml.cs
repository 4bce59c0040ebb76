/*
 * Button subclass whose settings come from its companion XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FlatButton : Button
    {
        public FlatButton()
        {
            // Applies the XAML-declared property values to this button.
            InitializeComponent();
        }
    }
}
