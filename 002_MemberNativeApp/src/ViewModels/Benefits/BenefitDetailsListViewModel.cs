/*
 * Holds the selected network text and two lists of benefit rows, one for INN and one for OON. Each
 * setter goes through SetProperty.
 */
using System.Collections.Generic;

namespace Member.NativeApp.ViewModels.Benefits
{
    /// <summary>
    /// The benefits of some categories, once per network; SelectedNetwork is "INN" or "OON".
    /// </summary>
    public class BenefitDetailsListViewModel : BaseViewModel
    {
        string selectedNetwork;
        IEnumerable<BenefitDetailsViewModel> innBenefits;
        IEnumerable<BenefitDetailsViewModel> oonBenefits;

        public string SelectedNetwork
        {
            get => selectedNetwork;
            set => SetProperty(ref selectedNetwork, value);
        }

        public IEnumerable<BenefitDetailsViewModel> INNBenefits
        {
            get => innBenefits;
            set => SetProperty(ref innBenefits, value);
        }

        public IEnumerable<BenefitDetailsViewModel> OONBenefits
        {
            get => oonBenefits;
            set => SetProperty(ref oonBenefits, value);
        }
    }
}
