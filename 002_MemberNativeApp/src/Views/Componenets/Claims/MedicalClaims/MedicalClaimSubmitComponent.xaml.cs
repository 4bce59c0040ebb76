/*
 * Code-behind for a XAML view whose button click navigates to the online medical claim page and
 * hands any navigation exception to the error handler.
 */
using System;
using Member.NativeApp.Helpers;
using Member.NativeApp.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.Claims.MedicalClaims
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MedicalClaimSubmitComponent : ContentView
    {
        public MedicalClaimSubmitComponent()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Being an async void event handler, it has no caller to receive exceptions, so the catch
        /// below must handle them here.
        /// </summary>
        private async void SubmitButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                await NavigationHelper.RedirectToPage(typeof(MedicalClaimOnlinePage));
            }
            catch (Exception ex)
            {
                ErrorHandlerService.ShowExceptionStackTrace(ex);
            }
        }
    }
}
