/*
 * A data template whose content is defined in its paired, compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.Claims.MedicalClaims.PageDataTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttachmentsPageDataTemplate : DataTemplate
    {
        public AttachmentsPageDataTemplate()
        {
            // Builds the template from that XAML markup.
            InitializeComponent();
        }
    }
}
