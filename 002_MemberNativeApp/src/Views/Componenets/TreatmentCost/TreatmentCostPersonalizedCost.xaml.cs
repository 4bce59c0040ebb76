/*
 * Builds a personalized treatment-cost card in code, binding its content stack, error view and
 * busy spinner to the inherited binding context. Resources is replaced with a local dictionary
 * holding the bold span style before any lookup, so FindResource finds it there and falls back to
 * application resources otherwise. Localized labels bind to the whole context through the
 * dictionary converter, with the text key as parameter.
 */
using SELREBEX.Foundation.Member.DataContracts;
using Member.NativeApp.Content;
using Member.NativeApp.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.TreatmentCost
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TreatmentCostPersonalizedCost : ContentView
    {
        public TreatmentCostPersonalizedCost()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            var semiBoldFont = new OnPlatform<string>
            {
                Android = "SourceSansPro-SemiBold.ttf#SourceSansPro-SemiBold",
                iOS = "SourceSansPro-SemiBold"
            };
            var regularFont = new OnPlatform<string>
            {
                Android = "SourceSansPro-Regular.ttf#SourceSansPro-Regular",
                iOS = "SourceSansPro-Regular"
            };

            var boldSpanStyle = new Style(typeof(Label));
            boldSpanStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 16d });
            boldSpanStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = semiBoldFont });
            Resources = new ResourceDictionary();
            Resources.Add("BoldSpan", boldSpanStyle);

            var dictionaryConverter = (IValueConverter)FindResource("DictionaryConverter");
            var defaultTextColor = (Color)FindResource("DefaultTextColor");
            var grayBackgroundColor = (Color)FindResource("GrayBackgroundColor");
            var violetLabelColor = (Color)FindResource("VioletLabelColor");
            var boldSpan = (Style)FindResource("BoldSpan");

            var frame = new ExtendedFrame();
            var section = new SectionTemplate { BackgroundColor = Color.White };

            var rootGrid = new Grid();
            Grid.SetRow(rootGrid, 1);
            Grid.SetColumn(rootGrid, 1);
            rootGrid.Children.Add(new UnexpectedErrorView());

            var contentStack = new StackLayout
            {
                Margin = new Thickness(0, 16, 0, 16),
                Orientation = StackOrientation.Vertical
            };
            Grid.SetRow(contentStack, 0);
            Grid.SetColumn(contentStack, 0);
            contentStack.SetBinding(IsVisibleProperty,
                new Binding("DataIsUnavailable", converter: (IValueConverter)FindResource("NegateBooleanConverter")));

            // Title with address and tooltip
            var titleStack = new StackLayout
            {
                BackgroundColor = Color.Transparent,
                Orientation = StackOrientation.Horizontal
            };
            var titleSpan = new Span { FontSize = 24, TextColor = defaultTextColor, FontFamily = (string)regularFont };
            titleSpan.SetBinding(Span.TextProperty, Translate(dictionaryConverter, "averageCost.page.personalCost.title"));
            var spaceSpan = new Span { Text = " " };
            var addressSpan = new Span { FontSize = 24, TextColor = defaultTextColor, FontFamily = (string)semiBoldFont };
            addressSpan.SetBinding(Span.TextProperty, "Address");
            var titleText = new FormattedString();
            titleText.Spans.Add(titleSpan);
            titleText.Spans.Add(spaceSpan);
            titleText.Spans.Add(addressSpan);
            titleStack.Children.Add(new Label { FormattedText = titleText });

            var tooltipIcon = new TooltipIcon
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            var tooltipTap = new TapGestureRecognizer();
            tooltipTap.SetBinding(TapGestureRecognizer.CommandProperty, "OpenTooltipCommand");
            tooltipIcon.GestureRecognizers.Add(tooltipTap);
            titleStack.Children.Add(tooltipIcon);

            contentStack.Children.Add(titleStack);
            contentStack.Children.Add(new Separator());

            // Comparison note
            var noteStack = new StackLayout
            {
                BackgroundColor = Color.FromHex("#1917A158"),
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };
            noteStack.SetBinding(IsVisibleProperty, "IsNoteVisibility");
            var noteNegativeTrigger = new DataTrigger(typeof(StackLayout))
            {
                Binding = new Binding("IsNegativeResult"),
                Value = "True"
            };
            noteNegativeTrigger.Setters.Add(new Setter { Property = BackgroundColorProperty, Value = Color.FromHex("#19B01919") });
            noteStack.Triggers.Add(noteNegativeTrigger);

            var noteBar = new BoxView
            {
                BackgroundColor = Color.FromHex("#0CB185"),
                WidthRequest = 5
            };
            var barNegativeTrigger = new DataTrigger(typeof(BoxView))
            {
                Binding = new Binding("IsNegativeResult"),
                Value = "True"
            };
            barNegativeTrigger.Setters.Add(new Setter { Property = BackgroundColorProperty, Value = FindResource("ErrorColor") });
            noteBar.Triggers.Add(barNegativeTrigger);
            noteStack.Children.Add(noteBar);

            var noteLineSpan = new Span { Style = boldSpan, TextColor = defaultTextColor };
            noteLineSpan.SetBinding(Span.TextProperty, Translate(dictionaryConverter, "averageCost.details.comparisonNoteLine1"));
            var deviationSpan = new Span { Style = boldSpan };
            deviationSpan.SetBinding(Span.TextProperty, "DeviationText");
            deviationSpan.SetBinding(Span.TextColorProperty, "DeviationColor");
            var zipSpan = new Span { Style = boldSpan, TextColor = defaultTextColor };
            zipSpan.SetBinding(Span.TextProperty, "ComparisonZipText");
            var noteText = new FormattedString();
            noteText.Spans.Add(noteLineSpan);
            noteText.Spans.Add(deviationSpan);
            noteText.Spans.Add(zipSpan);
            noteStack.Children.Add(new Label { Margin = new Thickness(10), FormattedText = noteText });

            contentStack.Children.Add(noteStack);

            // Estimate not available
            var notAvailableStack = new StackLayout
            {
                Padding = new Thickness(16),
                BackgroundColor = grayBackgroundColor,
                Orientation = StackOrientation.Vertical
            };
            notAvailableStack.SetBinding(IsVisibleProperty, "GetCostEstimatesApiAnyClaimError");
            var notAvailableTitle = new Label { FontSize = 24 };
            notAvailableTitle.SetBinding(Label.TextProperty, Translate(dictionaryConverter, "averageCost.details.estimateNotAvailable"));
            notAvailableStack.Children.Add(notAvailableTitle);
            var notAvailableDescription = new Label { FontSize = 16 };
            notAvailableDescription.SetBinding(Label.TextProperty, Translate(dictionaryConverter, "averageCost.details.estimateNotAvailableDescription"));
            notAvailableStack.Children.Add(notAvailableDescription);
            contentStack.Children.Add(notAvailableStack);

            // Find another provider
            var findProviderStack = new StackLayout
            {
                Margin = new Thickness(8),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            var findProviderTap = new TapGestureRecognizer();
            findProviderTap.SetBinding(TapGestureRecognizer.CommandProperty, "FindAnotherProviderCommand");
            findProviderStack.GestureRecognizers.Add(findProviderTap);
            var findProviderLabel = new Label
            {
                FontSize = 16,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = (Style)FindResource("SemiBoldLabel"),
                TextColor = (Color)FindResource("LinkColor")
            };
            findProviderLabel.SetBinding(Label.TextProperty, Translate(dictionaryConverter, "averageCost.details.findAnotherProvider"));
            findProviderStack.Children.Add(findProviderLabel);
            contentStack.Children.Add(findProviderStack);

            // Estimated total charged
            var chargedGrid = CreateAmountGrid();
            var chargedLabel = new Label { FontSize = 14, TextColor = defaultTextColor };
            Grid.SetRow(chargedLabel, 0);
            Grid.SetColumn(chargedLabel, 0);
            chargedLabel.SetBinding(Label.TextProperty, Translate(dictionaryConverter, "averageCost.page.personalCost.estimatedTotalCharged"));
            chargedGrid.Children.Add(chargedLabel);
            var beforeCoverageLabel = new Label { FontSize = 14, TextColor = defaultTextColor };
            Grid.SetRow(beforeCoverageLabel, 1);
            Grid.SetColumn(beforeCoverageLabel, 0);
            beforeCoverageLabel.SetBinding(Label.TextProperty, Translate(dictionaryConverter, "averageCost.page.personalCost.beforeCoverage"));
            chargedGrid.Children.Add(beforeCoverageLabel);
            var chargedAmount = new Label
            {
                Padding = new Thickness(8),
                FontSize = 24,
                HorizontalTextAlignment = TextAlignment.End,
                TextColor = violetLabelColor,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(chargedAmount, 0);
            Grid.SetRowSpan(chargedAmount, 2);
            Grid.SetColumn(chargedAmount, 1);
            chargedAmount.SetBinding(Label.TextProperty, "PersonalTotalChargeAmount");
            chargedGrid.Children.Add(chargedAmount);
            contentStack.Children.Add(chargedGrid);

            var amountSeparator = new Separator();
            amountSeparator.SetBinding(IsVisibleProperty, "IsContentAvailable");
            contentStack.Children.Add(amountSeparator);

            // Amount you may pay
            var outOfPocketGrid = CreateAmountGrid();
            var averageLabel = new Label { FontSize = 14, TextColor = defaultTextColor };
            Grid.SetRow(averageLabel, 0);
            Grid.SetColumn(averageLabel, 0);
            averageLabel.SetBinding(Label.TextProperty, Translate(dictionaryConverter, "averageCost.page.personalCost.in-NetworkAverage"));
            outOfPocketGrid.Children.Add(averageLabel);
            var mayPayLabel = new Label { FontSize = 14, TextColor = defaultTextColor };
            Grid.SetRow(mayPayLabel, 1);
            Grid.SetColumn(mayPayLabel, 0);
            mayPayLabel.SetBinding(Label.TextProperty, Translate(dictionaryConverter, "averageCost.page.personalCost.amountYouMayPay"));
            outOfPocketGrid.Children.Add(mayPayLabel);
            var outOfPocketAmount = new Label
            {
                Padding = new Thickness(8),
                BackgroundColor = grayBackgroundColor,
                FontSize = 24,
                HorizontalTextAlignment = TextAlignment.End,
                TextColor = violetLabelColor,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(outOfPocketAmount, 0);
            Grid.SetRowSpan(outOfPocketAmount, 2);
            Grid.SetColumn(outOfPocketAmount, 1);
            outOfPocketAmount.SetBinding(Label.TextProperty, "PersonalTotalOutOfPocketAmount");
            outOfPocketGrid.Children.Add(outOfPocketAmount);
            contentStack.Children.Add(outOfPocketGrid);

            rootGrid.Children.Add(contentStack);

            var busyIndicator = new ActivityIndicator
            {
                Margin = new Thickness(15),
                HeightRequest = 60,
                WidthRequest = 60,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(busyIndicator, 0);
            Grid.SetColumn(busyIndicator, 0);
            busyIndicator.SetBinding(IsEnabledProperty, "IsBusy");
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            busyIndicator.SetBinding(IsVisibleProperty, "IsBusy");
            rootGrid.Children.Add(busyIndicator);

            section.Children.Add(rootGrid);
            frame.Content = section;
            Content = frame;
        }

        /// <summary>
        /// Both amount grids share this shape: the amount label spans both auto-height rows in the
        /// auto-width right column.
        /// </summary>
        private static Grid CreateAmountGrid()
        {
            var grid = new Grid
            {
                Margin = new Thickness(0, 8),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            grid.SetBinding(IsVisibleProperty, "IsContentAvailable");
            return grid;
        }

        private static Binding Translate(IValueConverter converter, string key)
        {
            return new Binding(".", converter: converter, converterParameter: key);
        }

        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // A key missing from both dictionaries reaches the indexer, which throws.
            return Application.Current.Resources.TryGetValue(key, out value) ? value : Application.Current.Resources[key];
        }
    }
}
