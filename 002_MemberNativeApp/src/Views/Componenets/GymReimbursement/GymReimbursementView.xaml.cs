/*
 * Shows the gym reimbursement content only when the current user's REIMBURSEMENT_FORMS eligibility
 * has a FITNESS property equal to "true", and hides it otherwise or on any error.
 */
using System;
using System.Linq;
using SELREBEX.Foundation.Member.DataContracts.UserModels;
using Member.NativeApp.Services;

namespace Member.NativeApp.Views.Componenets.GymReimbursement
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    ///<summary>
    /// Gym Reimbursement View
    ///</summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GymReimbursementView : ContentView
    {
        public GymReimbursementView()
        {
            InitializeComponent();

            try
            {
                // If the profile, AdditionalElig or its list is null, the chain yields null, which
                // hides the view below.
                AdditionalEligibility additionalElig = UserProvider.Current.AdditionalProfile?.AdditionalElig?.Eligibility?
                    .FirstOrDefault(e => e.Name.Equals("REIMBURSEMENT_FORMS", StringComparison.InvariantCultureIgnoreCase));

                if (additionalElig == null)
                {
                    IsVisible = false;
                    return;
                }

                // Key and value match ignoring case, so "fitness" with "TRUE" shows the view.
                IsVisible = additionalElig.Properties
                .Any(p => p.Key.Equals("FITNESS", StringComparison.InvariantCultureIgnoreCase)
                && string.Equals(p.Val, "true", StringComparison.InvariantCultureIgnoreCase));
            }
            catch (Exception ex)
            {
                // An exception here is reported and the view is hidden.
                ErrorHandlerService.ShowExceptionStackTrace(ex);
                IsVisible = false;
            }
        }
    }
}
