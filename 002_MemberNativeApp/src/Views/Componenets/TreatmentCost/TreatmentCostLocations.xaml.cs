/*
 * Shows a modal page listing practice locations in which exactly one starts marked as selected,
 * lets the user move that mark by tapping, and on confirmation reports the marked position to the
 * caller before closing. The constructor wraps each location in a view model and flags the initial
 * index. The selection handler keeps the flags exclusive. The button handler reads them back as
 * indexes into the original sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELREBEX.Foundation.Member.DataContracts.TCN.Response;
using Member.NativeApp.Content;
using Member.NativeApp.Models;
using Member.NativeApp.ViewModels.TreatmentCost;
using Member.NativeApp.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using iOS = Xamarin.Forms.PlatformConfiguration.iOS;

namespace Member.NativeApp.Views.Componenets.TreatmentCost
{
    public partial class TreatmentCostLocations : ContentPage
    {
        private readonly TreatmentCostLocationsViewModel viewModel;
        private readonly Action<int> selectLocationAction;

        public TreatmentCostLocations(IEnumerable<PracticeLocation> locations,
            int selectedLocation,
            Action<int> selectLocationAction)
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);
            BindingContext = viewModel = new TreatmentCostLocationsViewModel();
            this.selectLocationAction = selectLocationAction;
            viewModel.LocationsSource =
                new List<PracticeLocationViewModel>(locations.Select(l => new PracticeLocationViewModel(l)));
            // selectedLocation must be a valid index into locations. An empty sequence or an
            // out-of-range index throws here.
            viewModel.LocationsSource[selectedLocation].IsSelected = true;
            viewModel.Title = ContentProvider.Current.Dictionaries["averageCost.page.item.locations"];
        }

        public async void SelectedLocationsButtonHandler(object sender, EventArgs e)
        {
            for (var i = 0; i < viewModel.LocationsSource.Count; i++)
            {
                if (viewModel.LocationsSource[i].IsSelected)
                {
                    // The index matches the location's position in the constructor's sequence,
                    // because Select and the list keep their order.
                    selectLocationAction(i);
                }
            }
            // Closing comes after the callback, so the caller already has the new index when the
            // page is popped. This page must have been pushed modally.
            await Navigation.PopModalAsync();
        }

        private void LocationsCollectionView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection, or selecting an item of another type, leaves the existing
            // flags untouched, so the last choice stays marked.
            if (!(e.CurrentSelection.FirstOrDefault() is PracticeLocationViewModel selectedLocation)) return;

            for (var i = 0; i < viewModel.LocationsSource.Count; i++)
            {
                // Setting every other item to false keeps at most one location flagged after each
                // tap.
                if (viewModel.LocationsSource[i].Equals(selectedLocation))
                {
                    viewModel.LocationsSource[i].IsSelected = true;
                }
                else
                {
                    viewModel.LocationsSource[i].IsSelected = false;
                }
            }
        }
    }
}
