using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.Claims.MedicalClaims.PageDataTemplates
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PatientsPageDataTemplate : DataTemplate
	{
		/// <summary>
		/// Code-behind for a XAML DataTemplate; all layout and bindings live in the markup.
		/// </summary>
		public PatientsPageDataTemplate()
		{
			// Builds the template content from the compiled XAML.
			InitializeComponent();
		}
	}
}
