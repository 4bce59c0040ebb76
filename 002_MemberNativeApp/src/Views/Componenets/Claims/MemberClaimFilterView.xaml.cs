/*
 * Chip for one member filter of the claims list; its binding context is a claims filter view
 * model, and a tap flips that filter's Selected flag.
 */
using System;
using Member.NativeApp.ViewModels.Claims;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.Claims
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MemberClaimFilterView : ContentView
    {
        public MemberClaimFilterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Selects or clears the filter this chip shows.
        /// </summary>
        void Filter_Tapped(object sender, EventArgs e)
        {
            // A tap does nothing until the context is a filter view model.
            if (BindingContext is ClaimsFilterViewModel filter)
                filter.Selected = !filter.Selected;
        }
    }
}
