/*
 * Sets this view's visibility once, when it is constructed, from the TCN settings in the content
 * datasources and the current user. The view shows only when TCN is activated, the user has a
 * medical product available, and neither the user's program type nor their eligibility group id is
 * in the pipe-separated exclusion lists. Without settings it stays hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.TreatmentCost
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TreatmentCostStartView : ContentView
    {
        public TreatmentCostStartView()
        {
            InitializeComponent();
            if (NativeApp.Content.ContentProvider.Current.Datasources.TCNSettings != null)
            {
                var user = Services.UserProvider.Current;
                List<string> excludedGroups = new List<string>();
                List<string> excludedProgramTypes = new List<string>();
                if (!string.IsNullOrWhiteSpace(NativeApp.Content.ContentProvider.Current.Datasources.TCNSettings.ExlcudedProgramTypes))
                {
                    // Despite its name, this list holds the excluded program types, e.g. "A|B"
                    // gives ["A","B"]. It is matched against user.ProgramType below.
                    excludedGroups = NativeApp.Content.ContentProvider.Current.Datasources.TCNSettings.ExlcudedProgramTypes.Split('|').ToList();
                }
                if (!string.IsNullOrWhiteSpace(NativeApp.Content.ContentProvider.Current.Datasources.TCNSettings.ExlcudedGroups))
                {
                    excludedProgramTypes = NativeApp.Content.ContentProvider.Current.Datasources.TCNSettings.ExlcudedGroups.Split('|').ToList();
                }

                // The match ignores case, so a program type of "a" is excluded by "A".
                bool isExcludedProgram = excludedGroups.Any(s => s.Equals(user.ProgramType, StringComparison.InvariantCultureIgnoreCase));
                bool isExcludedGroup = excludedProgramTypes.Any(s => s.Equals(user.ExtendedProfile.CoreEligibility.Group.Id, StringComparison.InvariantCultureIgnoreCase));

                // Exclusion by either list overrides activation.
                IsVisible = NativeApp.Content.ContentProvider.Current.Datasources.TCNSettings.ActivateTCN && user.IsMedicalProductAvailable && !(isExcludedProgram || isExcludedGroup);
            }
            else
            {
                IsVisible = false;
            }
        }
    }
}
