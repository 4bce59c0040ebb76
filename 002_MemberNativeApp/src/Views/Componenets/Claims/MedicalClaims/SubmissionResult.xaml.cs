/*
 * Shows the outcome page after a medical claim form submission: it logs a success event and screen
 * view, or a failure event, then binds the page to the given view model.
 */
using Member.NativeApp.ViewModels.Claims.MedicalClaims;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.Claims.MedicalClaims
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubmissionResult : ContentPage
    {
        SubmissionResultViewModel viewModel;
        public SubmissionResult(SubmissionResultViewModel viewmodel)
        {
            // IsSubmitted is read only here, so later changes to it are not logged.
            if (viewmodel.IsSubmitted)
            {
                Services.AnalyticProvider.Current.LogEvent("medical_claim_form_submission_successful", "totalMedicalClaimsSubmitted", "1");
                Services.AnalyticProvider.Current.LogScreenView("medical_claim_form_submission_successful");
            }
            else
            {
                Services.AnalyticProvider.Current.LogEvent("medical_claim_form_submit_unsuccessful");
            }
            viewModel = viewmodel;
            // The binding context is set before the XAML loads, so bindings resolve against the
            // view model as they are created.
            BindingContext = viewmodel;
            InitializeComponent();
        }
    }
}
