/*
 * Builds the three phase descriptions of a copay-first benefit summary (first copayment,
 * deductible, second copayment) as formatted labels. In each one a span colored with the LinkColor
 * resource opens a DescriptionTooltip modal when tapped. The constructor that takes a view model
 * makes it the binding context and then fills the named XAML labels once through
 * InitializeDescriptionsLabels; nothing here rebuilds them afterwards. All text comes from
 * ContentProvider.Current.Dictionaries under one key prefix. Two model flags steer the result:
 * IsOOPMaximumMet replaces the deductible text and hides the remaining amount, and IsCopayNew
 * picks one of two key sets for the second phase.
 */
using System;
using Member.NativeApp.ViewModels;
using SELREBEX.Foundation.Member.DataContracts.Benefits;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Member.NativeApp.Content;
using Member.NativeApp.Helpers;
using Member.NativeApp.Converters;
using Member.NativeApp.Views.Tooltips;

namespace Member.NativeApp.Views.Componenets.Benefits.DeductiblesVariations
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IndividualCopayFirstView : ContentView
    {
        /// <summary>
        /// Set only by the view-model constructor; both computed properties below read through it.
        /// </summary>
        private GenericViewModel<FinancialSummaryResponseModel> viewModel;

        /// <summary>
        /// Leaves viewModel null and builds no description labels, so the labels keep what the XAML
        /// markup gives them.
        /// </summary>
        public IndividualCopayFirstView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// InitializeComponent has to run first, because it creates the named labels that
        /// InitializeDescriptionsLabels writes to.
        /// </summary>
        public IndividualCopayFirstView(GenericViewModel<FinancialSummaryResponseModel> viewModel)
        {
            InitializeComponent();
            // The field and the XAML bindings share one view-model instance; the properties below
            // read the field, not BindingContext.
            BindingContext = this.viewModel = viewModel;

            InitializeDescriptionsLabels();
        }

        /// <summary>
        /// Chooses between the two sets of dictionary keys for the second copayment phase in
        /// InitializeDescriptionsLabels.
        /// </summary>
        public bool IsCopayNew => viewModel.Model.IsCopayNew;

        /// <summary>
        /// The member has nothing left to pay up to the in-network out-of-pocket maximum.
        /// </summary>
        public bool IsOOPMaximumMet => viewModel.Model.InNetworkDeductibles?.IndividualOutOfPocketMax?.Remaining <= 0;

        /// <summary>
        /// Builds each label as FormattedString spans in the order text, link, text. Dictionary
        /// lookups for the tooltip bodies and titles sit inside the tap commands, so they run at
        /// tap time, not at build time.
        /// </summary>
        private void InitializeDescriptionsLabels()
        {
            // The trailing dot lets every key below be appended directly, e.g. the prefix plus
            // "deductiblePhaseModalLink".
            var dictionaryDefaultPath = "benefits.financialSummaryComponentView.";
            var dictionaryProvider = ContentProvider.Current.Dictionaries;

            #region First Copayment Phase Labels

            var firstPhaseLabelFormattedText = new FormattedString();
            // The same dictionary string is passed to SeparatedStringConverter with "Start" here
            // and with "End" after the link, so the link span sits between the two pieces it
            // returns.
            firstPhaseLabelFormattedText.Spans.Add(new Span() { Text = SeparatedStringConverter.StaticConvert(dictionaryProvider[dictionaryDefaultPath + "firstCopaymentPhaseDescription"], "Start") });

            var firstPhaseTooltipLink = new Span()
            {
                Text = dictionaryProvider[dictionaryDefaultPath + "firstCopaymentPhaseModalLink"],
                TextColor = (Color)Application.Current.Resources["LinkColor"]
            };

            // Each tap awaits NavigationHelper.OpenModal with a new DescriptionTooltip built from
            // the description and title keys, with a fixed close button text.
            var firstCopayementPhaseTooltipLinkTap = new TapGestureRecognizer()
            {
                Command = new Command(
                    async () =>
                    {
                        await NavigationHelper.OpenModal(
                            new DescriptionTooltip(
                            dictionaryProvider[dictionaryDefaultPath + "tooltips.firstPhaseCopaymentTooltipDescription"], closeButtonText: "CLOSE")
                        {
                            Title = dictionaryProvider[dictionaryDefaultPath + "tooltips.firstPhaseCopaymentTooltipTitle"]
                        });
                    })
            };
            // The recognizer is attached to the Span itself, so only the link text reacts to taps,
            // not the whole label.
            firstPhaseTooltipLink.GestureRecognizers.Add(firstCopayementPhaseTooltipLinkTap);
            firstPhaseLabelFormattedText.Spans.Add(firstPhaseTooltipLink);

            firstPhaseLabelFormattedText.Spans.Add(new Span() { Text = SeparatedStringConverter.StaticConvert(dictionaryProvider[dictionaryDefaultPath + "firstCopaymentPhaseDescription"], "End") });

            FirstCopaymentPhaseDescriptionLabel.FormattedText = firstPhaseLabelFormattedText;

            #endregion First Copayment Phase Labels
            
            #region Deductible Phase Labels
            // Hides the remaining label, its value and the separator together whenever
            // IsOOPMaximumMet is true. For example, a Remaining of 0 hides them, while 150 shows
            // them. When either step of the null-conditional chain is null, the lifted comparison
            // yields false, so they stay visible.
            DeductibleRemainingLabel.IsVisible = DeductibleRemainingValue.IsVisible = RemaininSeparator.IsVisible = !IsOOPMaximumMet;

            // With the maximum met, the deductible row gets plain Text with no tooltip link
            // instead of a FormattedString.
            if (IsOOPMaximumMet)
            {
                DeductiblePhaseDescriptionLabel.Text = dictionaryProvider[dictionaryDefaultPath + "outOfPocketMaximumDescription"];
            }
            else
            {
                var deductiblePhaseLabelFormattedText = new FormattedString();

                deductiblePhaseLabelFormattedText.Spans.Add(new Span() { Text = SeparatedStringConverter.StaticConvert(dictionaryProvider[dictionaryDefaultPath + "deductiblePhaseDescription"], "Start") });

                var deductiblePhaseTooltipLink = new Span()
                {
                    Text = dictionaryProvider[dictionaryDefaultPath + "deductiblePhaseModalLink"],
                    TextColor = (Color)Application.Current.Resources["LinkColor"]
                };
                var deductibleCopayementPhaseTooltipLinkTap = new TapGestureRecognizer()
                {
                    Command = new Command(
                        async () =>
                        {
                            await NavigationHelper.OpenModal(
                                new DescriptionTooltip(
                                dictionaryProvider[dictionaryDefaultPath + "tooltips.deductiblePhaseCopaymentTooltipDescription"], closeButtonText: "CLOSE")
                            {
                                Title = dictionaryProvider[dictionaryDefaultPath + "tooltips.deductiblePhaseCopaymentTooltipTitle"]
                            });
                        })
                };
                deductiblePhaseTooltipLink.GestureRecognizers.Add(deductibleCopayementPhaseTooltipLinkTap);
                deductiblePhaseLabelFormattedText.Spans.Add(deductiblePhaseTooltipLink);

                deductiblePhaseLabelFormattedText.Spans.Add(new Span() { Text = SeparatedStringConverter.StaticConvert(dictionaryProvider[dictionaryDefaultPath + "deductiblePhaseDescription"], "End") });

                DeductiblePhaseDescriptionLabel.FormattedText = deductiblePhaseLabelFormattedText;
            }
            #endregion Deductible Phase Labels

            #region Second Copayment Phase Label
            // Only the second phase depends on IsCopayNew; the first-phase and deductible sections
            // above ignore it.
            if (IsCopayNew)
            {
                var secondPhaseLabelFormattedText = new FormattedString();

                secondPhaseLabelFormattedText.Spans.Add(new Span() { Text = SeparatedStringConverter.StaticConvert(dictionaryProvider[dictionaryDefaultPath + "secondCopaymentBeyond2020Description"], "Start") });

                var secondPhaseTooltipLink = new Span()
                {
                    Text = dictionaryProvider[dictionaryDefaultPath + "secondCopaymentBeyond2020ModalLink"],
                    TextColor = (Color)Application.Current.Resources["LinkColor"]
                };
                var deductibleCopayementPhaseTooltipLinkTap = new TapGestureRecognizer()
                {
                    Command = new Command(
                        async () =>
                        {
                            await NavigationHelper.OpenModal(
                                new DescriptionTooltip(
                                dictionaryProvider[dictionaryDefaultPath + "tooltips.outOfPocketBeyond2020TooltipDescription"], closeButtonText: "CLOSE")
                            {
                                Title = dictionaryProvider[dictionaryDefaultPath + "tooltips.outOfPocketBeyond2020TooltipTitle"]
                            });
                        })
                };
                secondPhaseTooltipLink.GestureRecognizers.Add(deductibleCopayementPhaseTooltipLinkTap);
                secondPhaseLabelFormattedText.Spans.Add(secondPhaseTooltipLink);

                secondPhaseLabelFormattedText.Spans.Add(new Span() { Text = SeparatedStringConverter.StaticConvert(dictionaryProvider[dictionaryDefaultPath + "secondCopaymentBeyond2020Description"], "End") });

                SecondCopaymentPhaseDescriptionLabel.FormattedText = secondPhaseLabelFormattedText;
            }
            else
            {
                var secondPhaseLabelFormattedText = new FormattedString();

                // Despite its name, this holds the looked-up text, not a key. The text is split by
                // hand at "[" and "]" rather than only through SeparatedStringConverter.
                var dictionayKey = dictionaryProvider[dictionaryDefaultPath + "secondCopaymentPhaseDescription"];
                // The text must contain "[": IndexOf returns -1 otherwise, and Substring(0, -1)
                // throws ArgumentOutOfRangeException.
                var separatorIndex = dictionayKey.IndexOf("[");
                // Everything before the first "[" becomes the leading span. The bracketed text
                // itself is never shown; the link span takes its text from its own key.
                secondPhaseLabelFormattedText.Spans.Add(new Span() { Text = dictionayKey.Substring(0, separatorIndex) });

                var secondPhaseTooltipLink = new Span()
                {
                    Text = dictionaryProvider[dictionaryDefaultPath + "secondCopaymentModalLink"],
                    TextColor = (Color)Application.Current.Resources["LinkColor"]
                };
                var secondCopayementPhaseTooltipLinkTap = new TapGestureRecognizer()
                {
                    Command = new Command(
                        async () =>
                        {
                            await NavigationHelper.OpenModal(
                                new DescriptionTooltip(
                                dictionaryProvider[dictionaryDefaultPath + "tooltips.secondPhaseCopaymentTooltipDescription"], closeButtonText: "CLOSE")
                            { Title = dictionaryProvider[dictionaryDefaultPath + "tooltips.secondPhaseCopaymentTooltipTitle"] });
                        })
                };
                secondPhaseTooltipLink.GestureRecognizers.Add(secondCopayementPhaseTooltipLinkTap);
                secondPhaseLabelFormattedText.Spans.Add(secondPhaseTooltipLink);

                // If "]" is missing this is -1, which passes the check below for any non-empty
                // text, and the whole string becomes restOfLabel.
                var separatorIndex2 = dictionayKey.IndexOf("]");
                // Decides whether a second link follows. For example, "Ab[cd]ef" has "]" at 5 < 7,
                // so "ef" is split around a second link. "Ab[cd]" has "]" at 5, equal to Length -
                // 1, so it takes the else branch.
                if (separatorIndex2 < dictionayKey.Length - 1)
                {
                    // Only the text after "]" is split by "Start" and "End" around the second
                    // out-of-pocket tooltip link.
                    var restOfLabel = dictionayKey.Substring(separatorIndex2 + 1);
                    secondPhaseLabelFormattedText.Spans.Add(new Span() { Text = SeparatedStringConverter.StaticConvert(restOfLabel, "Start") });

                    var secondPhaseTooltipLink2 = new Span()
                    {
                        Text = dictionaryProvider[dictionaryDefaultPath + "secondCopaymentModalLink2"],
                        TextColor = (Color)Application.Current.Resources["LinkColor"]
                    };
                    var secondCopayementPhaseTooltipLinkTap2 = new TapGestureRecognizer()
                    {
                        Command = new Command(
                            async () =>
                            {
                                await NavigationHelper.OpenModal(
                                    new DescriptionTooltip(
                                    dictionaryProvider[dictionaryDefaultPath + "tooltips.secondPhaseOutOfPocketTooltipDescription"], closeButtonText: "CLOSE")
                                { Title = dictionaryProvider[dictionaryDefaultPath + "tooltips.secondPhaseOutOfPocketTooltipTitle"] });
                            })
                    };
                    secondPhaseTooltipLink2.GestureRecognizers.Add(secondCopayementPhaseTooltipLinkTap2);
                    secondPhaseLabelFormattedText.Spans.Add(secondPhaseTooltipLink2);

                    secondPhaseLabelFormattedText.Spans.Add(new Span() { Text = SeparatedStringConverter.StaticConvert(restOfLabel, "End") });
                }
                else
                {
                    // Without trailing text, the "End" part of the whole string is appended, not
                    // an empty remainder.
                    secondPhaseLabelFormattedText.Spans.Add(new Span() { Text = SeparatedStringConverter.StaticConvert(dictionayKey, "End") });
                }
                SecondCopaymentPhaseDescriptionLabel.FormattedText = secondPhaseLabelFormattedText;
            }
            #endregion Second Copayment Phase Label
        }
    }
}
