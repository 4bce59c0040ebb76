/*
 * Shows a two-phase family copay summary, a deductible phase and a second copayment phase, each
 * with a segmented control in which segment 0 is checked against individual figures and segment 1
 * against family figures. The constructor subscribes both handlers, builds the static first-phase
 * text, then calls both handlers itself with the current segment so the labels are filled before
 * any tap. Each description is assembled from dictionary strings as text, a tappable link span
 * that opens a DescriptionTooltip modal, and more text. When the family in-network out-of-pocket
 * maximum is met but the selected figures still show a remaining amount, the handlers show the
 * out-of-pocket text and hide that phase's label, value and separator. Construct is a separate
 * setup path that fills the same controls from a DeductibleModelData and attaches more
 * ValueChanged handlers.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Member.NativeApp.Constants;
using Member.NativeApp.Content;
using Member.NativeApp.Converters;
using Member.NativeApp.Helpers;
using Member.NativeApp.Models;
using Member.NativeApp.Models.DataContracts;
using Member.NativeApp.ViewModels;
using Member.NativeApp.Views.Controls;
using Member.NativeApp.Views.Tooltips;
using SegmentedControl.FormsPlugin.Abstractions;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SELREBEX.Foundation.Member.DataContracts.Benefits;
using ValueChangedEventArgs = SegmentedControl.FormsPlugin.Abstractions.ValueChangedEventArgs;


namespace Member.NativeApp.Views.Componenets.Benefits.DeductiblesVariations
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FamilyCopayFirstView : ContentView
    {
        /// <summary>
        /// Source of every figure the handlers test. It is also the binding context, so XAML
        /// bindings resolve against it and not against this view.
        /// </summary>
        GenericViewModel<FinancialSummaryResponseModel> viewModel;
        /// <summary>
        /// Every visible string is looked up here with a key built from dictionaryDefaultPath.
        /// </summary>
        DictionaryProvider dictionaryProvider = ContentProvider.Current.Dictionaries;
        /// <summary>
        /// Ends with a dot so keys concatenate directly, e.g.
        /// "benefits.financialSummaryComponentView.deductiblePhaseModalLink".
        /// </summary>
        string dictionaryDefaultPath = "benefits.financialSummaryComponentView.";

        public FamilyCopayFirstView (GenericViewModel<FinancialSummaryResponseModel> viewModel)
        {
            InitializeComponent ();
            // The field and the binding context are set to the same object. This must come after
            // InitializeComponent, which creates the named controls used below.
            BindingContext= this.viewModel = viewModel;

            // Handlers are attached before the manual calls below so later user changes go through
            // the same code.
            DeductiblePhaseAccountType.ValueChanged += DeductiblePhaseAccountType_ValueChanged;
            SecondPhaseAccountType.ValueChanged += SecondPhaseAccountType_ValueChanged;
            InitializeDescriptionsLabels();
            // Called directly because no ValueChanged fires for the initial selection. Without it
            // the description labels would stay empty until the user switched segments.
            DeductiblePhaseAccountType_ValueChanged(DeductiblePhaseAccountType, new ValueChangedEventArgs { NewValue = DeductiblePhaseAccountType.SelectedSegment });
            SecondPhaseAccountType_ValueChanged(SecondPhaseAccountType, new ValueChangedEventArgs { NewValue = SecondPhaseAccountType.SelectedSegment });
        }        

        /// <summary>
        /// Chooses which of the two second-phase description layouts
        /// SecondPhaseAccountType_ValueChanged builds.
        /// </summary>
        public bool IsCopayNew => viewModel.Model.IsCopayNew;

        /// <summary>
        /// The family has nothing left to pay up to its in-network out-of-pocket maximum.
        /// </summary>
        public bool IsFamilyOOPMet => viewModel.Model.InNetworkDeductibles?.FamilyOutOfPocketMax?.Remaining <= 0;

        /// <summary>
        /// Builds the first-phase label once. It does not depend on either segment, so neither
        /// handler rebuilds it.
        /// </summary>
        private void InitializeDescriptionsLabels()
        {
            var firstDescription = new FormattedString();
            // The same dictionary entry is converted twice, with "Start" here and "End" after the
            // link span, so the link sits between the two pieces of text.
            firstDescription.Spans.Add(new Span { Text = SeparatedStringConverter.StaticConvert(dictionaryProvider[dictionaryDefaultPath + "firstCopaymentPhaseDescription"], "Start") });
            var firstDescriptionModalLinkSpan = new Span
            {
                Text = dictionaryProvider[dictionaryDefaultPath + "firstCopaymentPhaseModalLink"],
                TextColor = (Color)Application.Current.Resources["LinkColor"]
            };
            // The Command wraps an async lambda, so the modal is opened and awaited only when the
            // span is tapped, not while the label is built.
            firstDescriptionModalLinkSpan.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    await NavigationHelper.OpenModal(new DescriptionTooltip(dictionaryProvider[dictionaryDefaultPath + "tooltips.firstPhaseCopaymentTooltipDescription"], null, "CLOSE")
                    {
                        Title = dictionaryProvider[dictionaryDefaultPath + "tooltips.firstPhaseCopaymentTooltipTitle"]
                    });
                })
            });
            firstDescription.Spans.Add(firstDescriptionModalLinkSpan);
            firstDescription.Spans.Add(new Span { Text = SeparatedStringConverter.StaticConvert(dictionaryProvider[dictionaryDefaultPath + "firstCopaymentPhaseDescription"], "End") });
            // The whole label is replaced at once; spans added to the FormattedString after this
            // assignment would not be needed.
            FirstCopaymentPhaseDescriptionLabel.FormattedText = firstDescription;
        }

        /// <summary>
        /// Example: family out-of-pocket remaining 0, individual deductible remaining 150, segment
        /// 0 selected, so the out-of-pocket text shows and the deductible block hides. With segment
        /// 1 and family deductible remaining 0, the normal description with its link is built
        /// instead.
        /// </summary>
        private void DeductiblePhaseAccountType_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // IsFamilyOOPMet is false when either in-network figure is null, because a lifted
            // comparison with null yields false. Segment values other than 0 and 1 always take the
            // else branch.
            if(IsFamilyOOPMet&&((viewModel.Model.Copay.IndividualDeductiblePhase.Remaining > 0 && e.NewValue == 0) 
                || (viewModel.Model.Copay.FamilyDeductiblePhase.Remaining > 0 && e.NewValue == 1)))
            {
                DeductiblePhaseDescriptionLabel.Text = dictionaryProvider[dictionaryDefaultPath + "outOfPocketMaximumDescription"];
                // Hides only the label, value and separator. The description label stays visible
                // to carry the out-of-pocket text.
                SetDeductibleBlockVisibility(false);
            }
            else
            {
                // Visibility is restored because an earlier selection may have hidden the block.
                SetDeductibleBlockVisibility(true);
                // A new FormattedString, span and gesture recognizer are created on every
                // selection change, replacing the previous label content.
                var deductiblePhaseDescription = new FormattedString();
                deductiblePhaseDescription.Spans.Add(new Span { Text = SeparatedStringConverter.StaticConvert(dictionaryProvider[dictionaryDefaultPath + "deductiblePhaseDescription"], "Start") });
                var deductiblePhaseModalSpan = new Span
                {
                    Text = dictionaryProvider[dictionaryDefaultPath + "deductiblePhaseModalLink"],
                    TextColor = (Color)Application.Current.Resources["LinkColor"]
                };
                deductiblePhaseModalSpan.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(async () =>
                    {
                        await NavigationHelper.OpenModal(new DescriptionTooltip(dictionaryProvider[dictionaryDefaultPath + "tooltips.deductiblePhaseCopaymentTooltipDescription"], null, "CLOSE")
                        {
                            Title = dictionaryProvider[dictionaryDefaultPath + "tooltips.deductiblePhaseCopaymentTooltipTitle"]
                        });
                    })
                });
                deductiblePhaseDescription.Spans.Add(deductiblePhaseModalSpan);
                deductiblePhaseDescription.Spans.Add(new Span { Text = SeparatedStringConverter.StaticConvert(dictionaryProvider[dictionaryDefaultPath + "deductiblePhaseDescription"], "End") });
                DeductiblePhaseDescriptionLabel.FormattedText = deductiblePhaseDescription;
            }
        }

        /// <summary>
        /// Only the individual segment (0) is checked here. With segment 1 selected, the normal
        /// description is built even when the family maximum is met.
        /// </summary>
        private void SecondPhaseAccountType_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            if (IsFamilyOOPMet&& viewModel.Model.Copay.IndividualSecondCopaymentPhase.Remaining>0&&e.NewValue == 0)
            {
                SecondCopaymentPhaseDescriptionLabel.Text = dictionaryProvider[dictionaryDefaultPath + "outOfPocketMaximumDescription"];
                SetOutOfPocketBlockVisibility(false);
            }
            else
            {
                SetOutOfPocketBlockVisibility(true);
                // The new-copay path uses Start/End splitting like the other phases. The other
                // path parses brackets out of its dictionary entry.
                if (IsCopayNew)
                {
                    var secondPhaseDescription = new FormattedString();
                    secondPhaseDescription.Spans.Add(new Span { Text = SeparatedStringConverter.StaticConvert(dictionaryProvider[dictionaryDefaultPath + "secondCopaymentBeyond2020Description"], "Start") });
                    var secondPhaseModalSpan = new Span
                    {
                        Text = dictionaryProvider[dictionaryDefaultPath + "secondCopaymentBeyond2020ModalLink"],
                        TextColor = (Color)Application.Current.Resources["LinkColor"]
                    };
                    secondPhaseModalSpan.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(async () =>
                        {
                            await NavigationHelper.OpenModal(new DescriptionTooltip(dictionaryProvider[dictionaryDefaultPath + "tooltips.outOfPocketBeyond2020TooltipDescription"], null, "CLOSE")
                            {
                                Title = dictionaryProvider[dictionaryDefaultPath + "tooltips.outOfPocketBeyond2020TooltipTitle"]
                            });
                        })
                    });
                    secondPhaseDescription.Spans.Add(secondPhaseModalSpan);
                    secondPhaseDescription.Spans.Add(new Span { Text = SeparatedStringConverter.StaticConvert(dictionaryProvider[dictionaryDefaultPath + "secondCopaymentBeyond2020Description"], "End") });
                    SecondCopaymentPhaseDescriptionLabel.FormattedText = secondPhaseDescription;
                }
                else
                {
                    var secondPhaseDescription = new FormattedString();
                    // The entry marks the link position with brackets, e.g. "Pay this [link] then
                    // more". The bracketed words themselves are never shown; the link text comes
                    // from a separate key.
                    var wholeDescription = dictionaryProvider[dictionaryDefaultPath + "secondCopaymentPhaseDescription"];
                    var firstPartEndingIndex = wholeDescription.IndexOf("[");
                    // Text before the first "[" becomes the leading span, so the entry must
                    // contain a "[" for Substring to get a non-negative length.
                    secondPhaseDescription.Spans.Add(new Span { Text = wholeDescription.Substring(0, firstPartEndingIndex) });
                    var secondPhaseModalSpan = new Span
                    {
                        Text = dictionaryProvider[dictionaryDefaultPath + "secondCopaymentModalLink"],
                        TextColor = (Color)Application.Current.Resources["LinkColor"]
                    };
                    secondPhaseModalSpan.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(async () =>
                        {
                            await NavigationHelper.OpenModal(new DescriptionTooltip(dictionaryProvider[dictionaryDefaultPath + "tooltips.secondPhaseCopaymentTooltipDescription"], null, "CLOSE")
                            {
                                Title = dictionaryProvider[dictionaryDefaultPath + "tooltips.secondPhaseCopaymentTooltipTitle"]
                            });
                        })
                    });
                    secondPhaseDescription.Spans.Add(secondPhaseModalSpan);

                    // Example: for "Pay [x] then more" (length 17), "]" is at 6, and 6 < 16, so "
                    // then more" becomes the tail. If the entry ends with "]", the index equals
                    // Length-1 and the else branch runs.
                    int lastPartStartingIndex = wholeDescription.IndexOf("]");
                    if (lastPartStartingIndex < wholeDescription.Length - 1)//this part is optional, only displayed if there are something after it
                    {
                        // The tail is split again with Start/End around a second link that opens a
                        // different tooltip.
                        var secondDescriptionLastPart = wholeDescription.Substring(lastPartStartingIndex + 1);
                        secondPhaseDescription.Spans.Add(new Span { Text = SeparatedStringConverter.StaticConvert(secondDescriptionLastPart, "Start") });
                        var secondPhaseModalSpan2 = new Span
                        {
                            Text = dictionaryProvider[dictionaryDefaultPath + "secondCopaymentModalLink2"],
                            TextColor = (Color)Application.Current.Resources["LinkColor"]
                        };
                        secondPhaseModalSpan2.GestureRecognizers.Add(new TapGestureRecognizer
                        {
                            Command = new Command(async () =>
                            {
                                await NavigationHelper.OpenModal(new DescriptionTooltip(dictionaryProvider[dictionaryDefaultPath + "tooltips.secondPhaseOutOfPocketTooltipDescription"], null, "CLOSE")
                                {
                                    Title = dictionaryProvider[dictionaryDefaultPath + "tooltips.secondPhaseOutOfPocketTooltipTitle"]
                                });
                            })
                        });
                        secondPhaseDescription.Spans.Add(secondPhaseModalSpan2);
                        secondPhaseDescription.Spans.Add(new Span { Text = SeparatedStringConverter.StaticConvert(secondDescriptionLastPart, "End") });
                    }
                    else
                    {
                        // With nothing after "]", the closing span comes from the whole entry
                        // converted with "End", not from a tail.
                        secondPhaseDescription.Spans.Add(new Span { Text = SeparatedStringConverter.StaticConvert(wholeDescription, "End") });
                    }
                    SecondCopaymentPhaseDescriptionLabel.FormattedText = secondPhaseDescription;
                }
            }
        }

        /// <summary>
        /// Chained assignment keeps the label, value and separator of the deductible phase in step.
        /// </summary>
        private void SetDeductibleBlockVisibility(bool isVisible)
        {
            DeductiblePhaseLabel.IsVisible = DeductiblePhaseValue.IsVisible = DeductiblePhaseSeparator.IsVisible = isVisible;
        }

        /// <summary>
        /// Same grouping for the second phase, used when its out-of-pocket text replaces the
        /// figures.
        /// </summary>
        private void SetOutOfPocketBlockVisibility(bool isVisible)
        {
            SecondPhaseLabel.IsVisible = SecondPhaseValue.IsVisible = SecondPhaseSeparator.IsVisible = isVisible;
        }

        #region View Setup 

        /// <summary>
        /// Reads the first two entries of ModelListData by index, so the list needs at least two
        /// entries or the List indexer throws. Any further entries are ignored.
        /// </summary>
        public void Construct(DeductibleModelData mDeductibles)
        {
            List<DeductiblePhaseModel> deductiblePhaseList = mDeductibles.ModelListData;

            DeductiblePhaseModel deductiblePhase1 = deductiblePhaseList[0];
            // SegmentedControl chooses between a segmented selector with a description and a plain
            // label/value pair.
            if (deductiblePhase1.SegmentedControl)
            {
                this.DeductiblePhaseDescriptionLabel.Text = deductiblePhase1.Description;

                DeductiblePhaseAccountType.TintColor = ConstantColor.CoralColor;
                DeductiblePhaseAccountType.SelectedTextColor = ConstantColor.WhiteColor;
                DeductiblePhaseAccountType.DeselectedTextColor = ConstantColor.BlackColor;
                // Segment order matches SegementedControlChildrenCollection, which lets childIndex
                // here and e.NewValue below index the model collection directly.
                DeductiblePhaseAccountType.Children = deductiblePhase1.SegementedControlChildrenCollection.ToArray();


                // For each child already marked selected, its LevelData is passed to
                // Children.DisabledLevelChangeEvent, so the initial state matches the selection
                // before any tap.
                for (var childIndex = 0; childIndex < DeductiblePhaseAccountType.Children.Count; childIndex++)
                {
                    var child = DeductiblePhaseAccountType.Children[childIndex];

                    if (child.IsSelected)
                        Children.DisabledLevelChangeEvent(deductiblePhase1.SegementedControlChildrenCollection[childIndex].LevelData.ToArray());
                }

                // Added alongside the constructor's handler, so both run on each change. Each call
                // to Construct attaches one more.
                this.DeductiblePhaseAccountType.ValueChanged += (sender, e) =>
                {
                    // e.NewValue must be below the collection's count for this index to succeed.
                    Children.DisabledLevelChangeEvent(deductiblePhase1.SegementedControlChildrenCollection[e.NewValue].LevelData.ToArray());
                };
      
                DeductiblePhaseDescriptionLabel.IsVisible = true;
                DeductiblePhaseAccountType.IsVisible = true;
               
            }
            else
            {

                // The plain path shows the model's Label and Value text directly, with no
                // selector.
                DeductiblePhaseLabel.Text = deductiblePhase1.Label;
                DeductiblePhaseValue.Text = deductiblePhase1.Value;
                DeductiblePhaseValue.IsVisible = true;
                DeductiblePhaseLabel.IsVisible = true;
            }

            // Handled the same way as the first entry, but for the second-phase controls.
            DeductiblePhaseModel deductiblePhase2 = deductiblePhaseList[1];

            if (deductiblePhase2.SegmentedControl)
            {
                this.SecondCopaymentPhaseDescriptionLabel.Text = deductiblePhase2.Description;

                SecondPhaseAccountType.TintColor = ConstantColor.CoralColor;
                SecondPhaseAccountType.SelectedTextColor = ConstantColor.WhiteColor;
                SecondPhaseAccountType.DeselectedTextColor = ConstantColor.BlackColor;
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

                SecondCopaymentPhaseDescriptionLabel.IsVisible = true;

            }
            else
            {

                SecondPhaseLabel.Text = deductiblePhase2.Label;
                SecondPhaseValue.Text = deductiblePhase2.Value;

                SecondPhaseValue.IsVisible = true;
                SecondPhaseLabel.IsVisible = true;

            }
           
           // Only runs when exactly one phase is segmented. The plain phase then gets fixed
           // "Remaining for Plan Year:" and "$0.00" text, overwriting the Label and Value set
           // above, and both separators are shown. When both flags match, neither branch runs.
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
                // In this branch the first-phase description label and its selector are hidden,
                // leaving the fixed plain figures for the deductible phase.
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
