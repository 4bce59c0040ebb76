using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.Claims.MedicalClaims.PageDataTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProceduresView : ContentView
    {
        public ProceduresView()
        {
            InitializeComponent();
        }
        void Button_Clicked(object sender, EventArgs e)
        {
            // Animates to 42 units above Repeater's bottom edge, so a 500-high list lands at 458.
            MainLayout.ScrollToAsync(0, Repeater.Height - 42, true);
        }
    }
}
