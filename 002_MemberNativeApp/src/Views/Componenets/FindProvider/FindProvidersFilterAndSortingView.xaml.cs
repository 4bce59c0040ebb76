/*
 * Code-behind for a Xamarin.Forms content view whose layout is defined in XAML and compiled at
 * build time.
 */
using Member.NativeApp.Views.Controls;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.FindProvider
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FindProvidersFilterAndSortingView: ContentView
    {
        public FindProvidersFilterAndSortingView()
        {
            // Builds the XAML layout, so named elements stay null until this call has run.
            InitializeComponent();
        }

        private void FilterGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            
        }
    }
}
