using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Member.NativeApp.Services;

namespace Member.NativeApp.Views.Componenets.TreatmentCost
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TreatmentCostResultItemView : ContentView
	{
		public TreatmentCostResultItemView ()
		{
			InitializeComponent ();
		}

        private void AffiliationsPicker_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // Logs only while HospitalPicker has focus, so index changes set by code or binding
            // without focus aren't counted.
            if (HospitalPicker.IsFocused)
            {
                AnalyticProvider.Current.LogEvent("launch_external_hospital_affiliation");
            }
        }
    }
}
