/*
 * Xamarin.Forms data template whose content is declared in its paired XAML markup, compiled at
 * build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.Claims.MedicalClaims.PageDataTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignaturePageDataTemplate : DataTemplate
    {
        public SignaturePageDataTemplate()
        {
            // Builds the template content from that XAML markup when the template is constructed.
            InitializeComponent();
        }
    }
}
