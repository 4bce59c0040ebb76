/*
 * Exposes the paired XAML markup as a reusable DataTemplate, with that XAML compiled at build
 * time.
 */
using Member.NativeApp.Content;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.Claims.MedicalClaims.PageDataTemplates
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PatientsPageDataTemplate : DataTemplate
	{
		public PatientsPageDataTemplate()
		{
			// Builds the template's content from the XAML; without this call the template stays
			// empty.
			InitializeComponent();
		}
	}
}
