/*
 * One row of the claims search results, whose binding context is a claim list entry; a tap pushes
 * the details page for that entry onto the main page's navigation stack.
 */
using System;
using SELREBEX.Foundation.Member.DataContracts.Claims;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.Claims
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimSearchResultView : ContentView
    {
        public ClaimSearchResultView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the details of the claim this row shows.
        /// </summary>
        async void ClaimSearchResult_Tapped(object sender, EventArgs e)
        {
            // A tap does nothing while the context is unset or is not a claim entry.
            if (BindingContext is ClaimListEntryMuleResponseModel claim)
                await Application.Current.MainPage.Navigation.PushAsync(new ClaimDetailsPage(claim));
        }
    }
}
