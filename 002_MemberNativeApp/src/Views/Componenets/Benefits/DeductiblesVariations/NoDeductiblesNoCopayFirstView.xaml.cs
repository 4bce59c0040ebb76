/*
 * A benefits view that adds tap-to-open tooltips to two out-of-pocket-maximum elements and tracks
 * an in-network or out-of-network choice from a segmented control. The constructor builds the XAML
 * tree and then attaches the tooltip taps. The control's ValueChanged handler sets IsOutOfNetwork,
 * which raises PropertyChanged so bound elements can react.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SegmentedControl.FormsPlugin.Abstractions;

using Member.NativeApp.Content;
using Member.NativeApp.Helpers;
using Member.NativeApp.Views.Tooltips;

namespace Member.NativeApp.Views.Componenets.Benefits.DeductiblesVariations
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoDeductiblesNoCopayFirstView : ContentView
    {
        /// <summary>
        /// Defaults to false, so the view counts as in-network until segment 1 is chosen.
        /// </summary>
        private bool _isOutOfNetwork;

        public NoDeductiblesNoCopayFirstView()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because the tooltip elements it attaches to are
            // created there.
            InitializeTooltips();
        }
        public bool IsOutOfNetwork
        {
            get { return _isOutOfNetwork; }
            set
            {
                // Skipping equal values keeps PropertyChanged from firing again when the same
                // segment is reselected.
                if (_isOutOfNetwork == value)
                    return;

                _isOutOfNetwork = value;
                OnPropertyChanged(nameof(IsOutOfNetwork));
                return;
            }
        }

        private void InitializeTooltips()
        { 
            // The trailing dot lets each key be built by plain concatenation, e.g. prefix +
            // "outOfPocketMaxTooltipTitle".
            string dictionaryDefaultPath = "benefits.financialSummaryComponentView.tooltips.";
            DictionaryProvider dictProvider = ContentProvider.Current.Dictionaries;

            FamilyOutOfPocketMaxTooltip.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(async () =>
                {
                    // The dictionary lookups run at tap time, so the text is read when the modal
                    // opens, not when the view is built.
                    await NavigationHelper.OpenModal(new DescriptionTooltip(dictProvider[dictionaryDefaultPath + "outOfPocketMaxTooltipDescription"],
                        null, "CLOSE")
                    {
                        Title = dictProvider[dictionaryDefaultPath + "outOfPocketMaxTooltipTitle"]
                    });

                }),
            });

            // Uses the same title and description keys as the family tooltip, so both open
            // identical text.
            IndividualOutOfPocketMaxTooltip.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(async () =>
                {
                    await NavigationHelper.OpenModal(new DescriptionTooltip(dictProvider[dictionaryDefaultPath + "outOfPocketMaxTooltipDescription"],
                        null, "CLOSE")
                    {
                        Title = dictProvider[dictionaryDefaultPath + "outOfPocketMaxTooltipTitle"]
                    });

                }),
            });
        }

        private void TypeOfNetwork_ValueChanged(object sender, SegmentedControl.FormsPlugin.Abstractions.ValueChangedEventArgs e)
        {
            var _ = (SegmentedControl.FormsPlugin.Abstractions.SegmentedControl)sender;
            // Index 0 maps to in-network and 1 to out-of-network; any other index leaves the
            // property unchanged.
            switch (e.NewValue)
            {
                case 0:
                    IsOutOfNetwork = false;
                    break;
                case 1:
                    IsOutOfNetwork = true;
                    break;
            }
        }
    }
}
