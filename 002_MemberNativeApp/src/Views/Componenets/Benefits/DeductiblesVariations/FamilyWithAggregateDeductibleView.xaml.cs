/*
 * Displays family deductible and out-of-pocket figures with a segmented control that switches
 * between in-network and out-of-network. After the XAML is built, tap recognizers are attached to
 * two tooltip elements, and each opens a modal description tooltip whose text comes from the
 * content dictionaries. The segment-change handler updates IsOutOfNetwork, which raises a
 * property-change notification for listeners.
 */
using SegmentedControl.FormsPlugin.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Member.NativeApp.Helpers;
using Member.NativeApp.Views.Tooltips;

namespace Member.NativeApp.Views.Componenets.Benefits.DeductiblesVariations
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FamilyWithAggregateDeductibleView : ContentView
    {
        bool _isOutOfNetwork = false;
        public bool IsOutOfNetwork
        {
            get { return _isOutOfNetwork; }
            set
            {
                // Notifies only on a real change, so selecting the segment that is already active
                // raises nothing.
                if (_isOutOfNetwork != value)
                {
                    _isOutOfNetwork = value;
                    OnPropertyChanged();
                }
            }
        }

        public FamilyWithAggregateDeductibleView()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because DeductibleTooltip and
            // OutOfPocketMaxTooltip are only assigned there.
            InitializeTooltips();
        }

        private void InitializeTooltips()
        {
            // Each key is this prefix plus a suffix, for example the prefix followed by
            // deductibleTooltipTitle.
            var defaultPath = "benefits.financialSummaryComponentView.tooltips.";
            var benefitsContentProvider = Member.NativeApp.Content.ContentProvider.Current.Dictionaries;

            // The dictionary lookups sit inside the command, so they run on each tap rather than
            // at construction.
            DeductibleTooltip.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    await NavigationHelper.OpenModal(new DescriptionTooltip(
                        benefitsContentProvider[$"{defaultPath}deductibleTooltipDescription"], null, "CLOSE")
                    { Title = benefitsContentProvider[$"{defaultPath}deductibleTooltipTitle"] });
                })
            });

            OutOfPocketMaxTooltip.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    await NavigationHelper.OpenModal(new DescriptionTooltip(
                        benefitsContentProvider[$"{defaultPath}outOfPocketMaxTooltipDescription"], null, "CLOSE")
                    { Title = benefitsContentProvider[$"{defaultPath}outOfPocketMaxTooltipTitle"] });
                })
            });
        }

        private void TypeOfNetwork_ValueChanged(object sender, SegmentedControl.FormsPlugin.Abstractions.ValueChangedEventArgs e)
        {
            var senderView = (SegmentedControl.FormsPlugin.Abstractions.SegmentedControl)sender;

            // Index 0 selects in-network and index 1 selects out-of-network; any other index
            // leaves the flag as it was.
            switch (e.NewValue)
            {
                case 0:
                    IsOutOfNetwork = false;
                    break;

                case 1:
                    IsOutOfNetwork = true;
                    break;

                default:
                    break;
            }
        }
    }
}
