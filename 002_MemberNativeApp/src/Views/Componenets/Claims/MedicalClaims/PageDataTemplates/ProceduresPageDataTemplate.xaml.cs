/*
 * A data template whose content is declared in the paired, compile-time-checked XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.Claims.MedicalClaims.PageDataTemplates
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProceduresPageDataTemplate : DataTemplate
	{
		public ProceduresPageDataTemplate()
		{
			// Loads the XAML-declared content; without this call the template lacks its markup.
			InitializeComponent();
		}
	}
}
