/*
 * Displays one treatment cost result and logs an analytics event when the hospital picker's
 * selection changes while it has focus. A static helper builds a list row template that shows an
 * icon beside a bound label.
 */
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
            // Selection changes made while HospitalPicker is unfocused are not logged.
            if (HospitalPicker.IsFocused)
            {
                AnalyticProvider.Current.LogEvent("launch_external_hospital_affiliation");
            }
        }

		private static DataTemplate CreateResultItemTemplate()
		{
			return new DataTemplate(() =>
			{
				var image = new Image()
				{
					Source = ImageSource.FromFile("physiciansPreferredIcon"),
					HeightRequest = 12,
					WidthRequest = 12
				};
				var label = new Label() { FontSize = 16 };
				// The "." path binds to the whole item, so each row shows that item's string form.
				label.SetBinding(Label.TextProperty, ".");
				var stackLayout = new StackLayout();
				stackLayout.Orientation = StackOrientation.Horizontal;
				stackLayout.Children.Add(image);
				stackLayout.Children.Add(label);
				// The template lambda runs once per cell, so each row gets its own image, label
				// and layout.
				return new ViewCell() { View = stackLayout };
			});
		}
    }
}
