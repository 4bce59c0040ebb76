/*
 * Holds a list of practice location view models whose setter calls OnPropertyChanged only when a
 * different list is assigned.
 */
using System.Collections.Generic;
using Member.NativeApp.Models;

namespace Member.NativeApp.ViewModels.TreatmentCost
{
    public class TreatmentCostLocationsViewModel: BaseViewModel
    {
        public List<PracticeLocationViewModel> LocationsSource
        {
            get { return locationsSource; }
            set
            {
                // List keeps reference Equals, so reassigning the same instance, even with changed
                // items, returns early.
                if (Equals(locationsSource, value))
                {
                    return;
                }
                locationsSource = value;
                OnPropertyChanged(nameof(LocationsSource));
            }
        }

        List<PracticeLocationViewModel> locationsSource;

        public TreatmentCostLocationsViewModel()
        {

        }
    }
}
