using Member.NativeApp.Models.DataContracts;
using SegmentedControl.FormsPlugin.Abstractions;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.Benefits.DeductiblesVariations
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FamilyCopayFirstView : ContentView
    {

        #region View Setup 

        /// <summary>
        /// Fills the view from the first two phases of mDeductibles.ModelListData; the list must
        /// hold at least two entries or indexing throws. Call once per instance, since each call
        /// adds another ValueChanged handler.
        /// </summary>
        public void Construct(DeductibleModelData mDeductibles)
        {
            List<DeductiblePhaseModel> deductiblePhaseList = mDeductibles.ModelListData;

            // A phase with SegmentedControl set shows a description and account-type selector;
            // otherwise it shows a plain label and value.
            DeductiblePhaseModel deductiblePhase1 = deductiblePhaseList[0];
            if (deductiblePhase1.SegmentedControl)
            {
                this.DeductiblePhaseDescriptionLabel.Text = deductiblePhase1.Description;

                DeductiblePhaseAccountType.TintColor = ConstantColor.CoralColor;
                DeductiblePhaseAccountType.SelectedTextColor = ConstantColor.WhiteColor;
                DeductiblePhaseAccountType.DeselectedTextColor = ConstantColor.BlackColor;
                DeductiblePhaseAccountType.Children = deductiblePhase1.SegementedControlChildrenCollection.ToArray();


                // Pushes the level data of the child already marked selected, so the levels match
                // the selector before any user change. Every selected child triggers a push, so
                // the last one wins.
                for (var childIndex = 0; childIndex < DeductiblePhaseAccountType.Children.Count; childIndex++)
                {
                    var child = DeductiblePhaseAccountType.Children[childIndex];

                    if (child.IsSelected)
                        Children.DisabledLevelChangeEvent(deductiblePhase1.SegementedControlChildrenCollection[childIndex].LevelData.ToArray());
                }

                // e.NewValue is used as an index into SegementedControlChildrenCollection, which
                // relies on that collection keeping the same order as the Children array built
                // from it.
                this.DeductiblePhaseAccountType.ValueChanged += (sender, e) =>
                {
                    Children.DisabledLevelChangeEvent(deductiblePhase1.SegementedControlChildrenCollection[e.NewValue].LevelData.ToArray());
                };
      
                DeductiblePhaseDescriptionLabel.IsVisible = true;
                DeductiblePhaseAccountType.IsVisible = true;
               
            }
            else
            {

                DeductiblePhaseLabel.Text = deductiblePhase1.Label;
                DeductiblePhaseValue.Text = deductiblePhase1.Value;
                DeductiblePhaseValue.IsVisible = true;
                DeductiblePhaseLabel.IsVisible = true;
            }

            DeductiblePhaseModel deductiblePhase2 = deductiblePhaseList[1];

            if (deductiblePhase2.SegmentedControl)
            {
                this.SecondCopaymentPhaseDescriptionLabel.Text = deductiblePhase2.Description;

                SecondPhaseAccountType.TintColor = ConstantColor.CoralColor;
                SecondPhaseAccountType.SelectedTextColor = ConstantColor.WhiteColor;
                SecondPhaseAccountType.DeselectedTextColor = ConstantColor.BlackColor;
                // Same setup as the first phase; both selectors drive the same
                // Children.DisabledLevelChangeEvent, so whichever changes last sets the shown
                // levels.
                SecondPhaseAccountType.Children = deductiblePhase2.SegementedControlChildrenCollection.ToArray();

                for (var childIndex = 0; childIndex < SecondPhaseAccountType.Children.Count; childIndex++)
                {
                    var child = SecondPhaseAccountType.Children[childIndex];

                    if (child.IsSelected)
                        Children.DisabledLevelChangeEvent(deductiblePhase2.SegementedControlChildrenCollection[childIndex].LevelData.ToArray());
                }

                this.SecondPhaseAccountType.ValueChanged += (sender, e) =>
                {
                    Children.DisabledLevelChangeEvent(deductiblePhase2.SegementedControlChildrenCollection[e.NewValue].LevelData.ToArray());
                };

                // Unlike the first phase, SecondPhaseAccountType visibility is not set here.
                SecondCopaymentPhaseDescriptionLabel.IsVisible = true;

            }
            else
            {

                SecondPhaseLabel.Text = deductiblePhase2.Label;
                SecondPhaseValue.Text = deductiblePhase2.Value;

                SecondPhaseValue.IsVisible = true;
                SecondPhaseLabel.IsVisible = true;

            }
           
           // When exactly one phase is selectable, the other phase's label and value are
           // overwritten with a zero remaining amount for the plan year, replacing what the else
           // branch above set. Must run after both phase blocks for that reason.
           if (deductiblePhase1.SegmentedControl == true && deductiblePhase2.SegmentedControl == false)
            {
                DeductiblePhaseSeparator.IsVisible = true;
                SecondPhaseSeparator.IsVisible = true;
                SecondPhaseAccountType.IsVisible = false;
                SecondCopaymentPhaseDescriptionLabel.IsVisible = false;
                SecondPhaseLabel.Text = "Remaining for Plan Year:";
                SecondPhaseValue.Text = "$0.00";
                SecondPhaseValue.IsVisible = true;
                SecondPhaseLabel.IsVisible = true;
            }
            else if(deductiblePhase1.SegmentedControl == false && deductiblePhase2.SegmentedControl == true)
            {
                DeductiblePhaseSeparator.IsVisible = true;
                SecondPhaseSeparator.IsVisible = true;
                // Hides FirstCopaymentPhaseDescriptionLabel, not DeductiblePhaseDescriptionLabel,
                // the label set for the first phase above.
                FirstCopaymentPhaseDescriptionLabel.IsVisible = false;
                DeductiblePhaseAccountType.IsVisible = false;
                DeductiblePhaseLabel.Text = "Remaining for Plan Year:";
                DeductiblePhaseValue.Text = "$0.00";
                DeductiblePhaseValue.IsVisible = true;
                DeductiblePhaseLabel.IsVisible = true;
            }    

        }

        #endregion
    }
}
