/*
 * Builds a XAML-defined page, turns on the iOS safe-area layout, and binds it to a new
 * FormViewModel. An event handler moves focus to CustomerPicker and reports any exception through
 * ErrorHandlerService.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Member.NativeApp.ViewModels.Fitness;
using Member.NativeApp.Services;

namespace Member.NativeApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GymReimbursementFormPage : MemberBasePage
    {
        private readonly FormViewModel viewModel;

        public GymReimbursementFormPage()
        {
            InitializeComponent();
            this.On<iOS>().SetUseSafeArea(true);
            // One instance is both stored and bound, so code-behind and XAML bindings share the
            // same FormViewModel.
            BindingContext = viewModel = new FormViewModel();
        }

        /// <summary>
        /// The (sender, EventArgs) shape lets XAML wire this handler to an event. An exception from
        /// Focus is reported rather than propagated.
        /// </summary>
        public void PickerFocus(object sender, EventArgs args)
        {
            try
            {
                CustomerPicker.Focus();
            }
            catch(Exception ex){ 
                ErrorHandlerService.ShowExceptionStackTrace(ex); }

        }
    }
}
