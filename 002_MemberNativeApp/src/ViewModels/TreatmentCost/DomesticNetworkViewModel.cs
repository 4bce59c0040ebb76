/*
 * Holds a network's display name and whether it is selected, raising PropertyChanged only when a
 * value actually changes.
 */
using System;

namespace Member.NativeApp.ViewModels.TreatmentCost
{
    public class DomesticNetworkViewModel : BaseViewModel
    {
        private string name;
        private bool isSelected;

        public string Name
        {
            get => name;
            set
            {
                // Ordinal comparison is case-sensitive, so "a" to "A" notifies; null to null does
                // not.
                if (string.Equals(name, value, StringComparison.Ordinal))
                {
                    return;
                }

                name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                // Re-assigning the current value returns without notifying.
                if (isSelected == value)
                {
                    return;
                }

                isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }
    }
}
