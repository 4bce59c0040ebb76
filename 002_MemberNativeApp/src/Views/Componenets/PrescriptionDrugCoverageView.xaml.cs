/*
 * Builds a prescription drug coverage panel in code, binds it to a DrugCoverageViewModel, and
 * fills that model from a POST to the tier-information endpoint for the current user's
 * core-eligibility member keys over the past year. The constructor builds the visual tree, sets
 * the view model with IsBusy true as the binding context, and then starts the load without
 * awaiting it. A successful response is deserialized and handed to the view model's Initialize. A
 * failed status or an exception sets DataIsUnavailable, and bindings then show the error panel in
 * place of the coverage content. Each item in the view model's Tiers becomes a repeater cell built
 * by CreateTierCell.
 */
using System;
using System.Linq;
using Autofac;
using SELREBEX.Foundation.Member.DataContracts.Benefits;
using Member.NativeApp.Constants;
using Member.NativeApp.Models.RestModels;
using Member.NativeApp.Converters;
using Member.NativeApp.RestClient;
using Member.NativeApp.ViewModels.Benefits;
using Member.NativeApp.Views.Controls;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrescriptionDrugCoverageView : ContentView
	{
        public PrescriptionDrugCoverageView()
		{
			// The tree is built before the binding context is set, so every binding created there
			// resolves against the view model assigned next.
			InitializeComponent();
            ViewModel = new DrugCoverageViewModel()
            {
                IsBusy = true,
            };
            BindingContext = ViewModel;
            // InitializeModel is async void and is not awaited, so the constructor returns while
            // the request is still in flight; the view first shows whatever the busy model binds
            // to.
            InitializeModel();
        }

        /// <summary>
        /// Callers cannot await or observe completion, so every failure has to be handled inside,
        /// by the catch below.
        /// </summary>
        public async void InitializeModel()
        {
            // Resolved from the application's Autofac container on each call rather than injected.
            var iRestClient = App.Container.Resolve<IRestClient>();

            try
            {
                // Only Members is null-guarded. A null Current, ExtendedProfile or CoreEligibility
                // throws here and is caught below, which marks the data unavailable. When Members
                // is null, memberCks is null and is sent as null.
                var coreMembers = Services.UserProvider.Current.ExtendedProfile.CoreEligibility.Members;
                // Select is deferred, so the member keys are not read at this point.
                var memberCks = coreMembers?.Select((m) => m.MemeCk);

                // The window ends now and starts one year earlier in local time. DateTime.Now is
                // read twice, so the two ends can differ by a few ticks beyond a year.
                var rxResponse = await iRestClient.PostAsync(UrlConstants.Benefits.GetTierInformation, new ClaimsListRequestModel
                {
                    StartDate = DateTime.Now.AddYears(-1),
                    EndDate = DateTime.Now,
                    MemeCks = memberCks
                });

                // On a non-success status Initialize is never called, so the model keeps its busy
                // state and only the unavailable flag changes.
                if (rxResponse.IsSuccessStatusCode)
                {
                    var rxContent = JsonConvert.DeserializeObject<RxInformationResponseModel>(await rxResponse.Content.ReadAsStringAsync());

                    ViewModel.Initialize(rxContent);
                }
                else
                {
                    ViewModel.DataIsUnavailable = true;
                }

            }
            catch (Exception ex)
            {
                // An exception from any step, including resolving the user, sending the request or
                // deserializing, both flips the view to its error panel and is passed to the error
                // handler service.
                ViewModel.DataIsUnavailable = true;
                Services.ErrorHandlerService.ShowExceptionStackTrace(ex);

            }
        }
        DrugCoverageViewModel _vm;
        /// <summary>
        /// The setter uses object.Equals and skips the change notification when the value is
        /// unchanged. The constructor's assignment replaces the initial null, so it raises the
        /// notification once.
        /// </summary>
        public DrugCoverageViewModel ViewModel
        {
            get { return _vm; }
            set
            {
                if (object.Equals(_vm, value))
                    return;
                _vm = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Handles both the formulary text button and the external-link icon next to it, so the two
        /// log the same analytics event and open the same page. Launcher.OpenAsync is not awaited.
        /// </summary>
        void FormularyUpdates_Tapped(object sender, EventArgs e)
        {
            Services.AnalyticProvider.Current.LogEvent("link_formulary_updates", new System.Collections.Generic.Dictionary<string, string>
                {
                { "totalFormularyUpdates", "1" },
                { "totalExitLinks", "1" }
                });
            // The destination comes from the content dictionary entry, not from code.
            Launcher.OpenAsync(new Uri(NativeApp.Content.ContentProvider.Current.Dictionaries["benefits.prescriptionDrugCoverageView.formularyUpdatesButtonURL"]));
        }

        /// <summary>
        /// Both fields are assigned in InitializeComponent to match the names it registers in the
        /// name scope.
        /// </summary>
        PrescriptionDrugCoverageView View;
        StackLayout DeductibleBlock;

        /// <summary>
        /// Builds the tree in code.
        /// </summary>
        private void InitializeComponent() {
            object FindResource(string key)
            {
                if (Resources != null && Resources.TryGetValue(key, out var value))
                    return value;
                return Application.Current.Resources[key];
            }

            var dictionaryConverter = new DictionaryConverter();
            var stringToUpper = new StringToUpperConverter();
            var negateBooleanConverter = new NegateBooleanConverter();
            var resources = new ResourceDictionary();

            var frame = new ExtendedFrame();
            var sectionTemplate = new SectionTemplate(11);
            var sectionContent = new StackLayout();
            var availableContent = new StackLayout();
            var deductibleBlock = new StackLayout();

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("View", this);
            if (StyleId == null)
                StyleId = "View";
            nameScope.RegisterName("DeductibleBlock", deductibleBlock);
            if (deductibleBlock.StyleId == null)
                deductibleBlock.StyleId = "DeductibleBlock";
            View = this;
            DeductibleBlock = deductibleBlock;

            // Resources
            Resources = resources;
            resources.Add("DictionaryConverter", dictionaryConverter);
            resources.Add("StringToUpper", stringToUpper);
            resources.Add("NegateBooleanConverter", negateBooleanConverter);

            var titleLabelStyle = new Style(typeof(Label));
            titleLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 18d });
            titleLabelStyle.Setters.Add(new Setter {
                Property = Label.FontFamilyProperty,
                Value = new OnPlatform<string> { Android = "SourceSansPro-SemiBold.ttf#SourceSansPro-SemiBold", iOS = "SourceSansPro-SemiBold" }
            });
            resources.Add("TitleLabelStyle", titleLabelStyle);

            var subtitleLabelStyle = new Style(typeof(Label));
            subtitleLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 15d });
            subtitleLabelStyle.Setters.Add(new Setter {
                Property = Label.FontFamilyProperty,
                Value = new OnPlatform<string> { Android = "SourceSansPro-SemiBold.ttf#SourceSansPro-SemiBold", iOS = "SourceSansPro-SemiBold" }
            });
            subtitleLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource("VioletLabelColor") });
            resources.Add("SubtitleLabelStyle", subtitleLabelStyle);

            var dollarStyle = new Style(typeof(Label));
            dollarStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 18d });
            dollarStyle.Setters.Add(new Setter {
                Property = Label.FontFamilyProperty,
                Value = new OnPlatform<string> { Android = "SourceSansPro-SemiBold.ttf#SourceSansPro-Bold", iOS = "SourceSansPro-Bold" }
            });
            dollarStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource("DisabledColor") });
            dollarStyle.Setters.Add(new Setter { Property = Label.TextProperty, Value = "$" });
            dollarStyle.Setters.Add(new Setter { Property = Xamarin.Forms.View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            dollarStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            dollarStyle.Setters.Add(new Setter { Property = Xamarin.Forms.View.MarginProperty, Value = new Thickness(2, 0, 2, 0) });
            resources.Add("Dollar", dollarStyle);

            // Section layout
            sectionTemplate.RowDefinitions.Add(new RowDefinition());
            sectionContent.SetValue(Grid.RowProperty, 1);
            sectionContent.SetValue(Grid.ColumnProperty, 1);
            sectionContent.Spacing = 0;

            var titleLabel = new Label { Margin = new Thickness(10, 20, 10, 20), FontSize = 24 };
            titleLabel.SetBinding(Label.TextProperty, new Binding(".", converter: dictionaryConverter, converterParameter: "benefits.prescriptionDrugCoverageView.title"));
            sectionContent.Children.Add(titleLabel);

            sectionContent.Children.Add(new Separator { Margin = new Thickness(10, 0, 10, 12) });

            // Error message when data is unavailable
            var errorContent = new StackLayout {
                Margin = new Thickness(0, 10, 0, 10),
                Padding = new Thickness(0, 15, 0, 18),
                BackgroundColor = (Color)FindResource("BasicBackgroundColor")
            };
            errorContent.SetBinding(VisualElement.IsVisibleProperty, new Binding("DataIsUnavailable"));
            var errorLabel = new Label {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            errorLabel.SetBinding(Label.TextProperty, new Binding(".", converter: dictionaryConverter, converterParameter: "global.errorHandling.unexpectedErrorDescription"));
            errorLabel.VerticalOptions = LayoutOptions.Center;
            errorLabel.VerticalTextAlignment = TextAlignment.Center;
            errorContent.Children.Add(errorLabel);
            sectionContent.Children.Add(errorContent);

            // Coverage content
            availableContent.SetBinding(VisualElement.IsVisibleProperty, new Binding("DataIsUnavailable", converter: negateBooleanConverter));

            var subtitleLabel = new Label { Margin = new Thickness(10, 12, 10, 12), FontSize = 16 };
            subtitleLabel.SetBinding(Label.TextProperty, new Binding(".", converter: dictionaryConverter, converterParameter: "benefits.prescriptionDrugCoverageView.subtitle"));
            availableContent.Children.Add(subtitleLabel);

            // Formulary updates link
            var formularyUpdatesLayout = new FlexLayout { Margin = new Thickness(10, 0, 10, 10) };
            var formularyUpdatesButton = new CustomButton {
                Margin = new Thickness(0, 2, 0, 4),
                Padding = new Thickness(0)
            };
            formularyUpdatesButton.Clicked += FormularyUpdates_Tapped;
            formularyUpdatesButton.FontSize = 16;
            formularyUpdatesButton.HeightRequest = 20;
            formularyUpdatesButton.Style = (Style)FindResource("LinkStyle");
            formularyUpdatesButton.SetBinding(Button.TextProperty, new Binding(".", converter: dictionaryConverter, converterParameter: "benefits.prescriptionDrugCoverageView.formularyUpdatesButtonText"));
            formularyUpdatesButton.VerticalOptions = LayoutOptions.Center;
            formularyUpdatesLayout.Children.Add(formularyUpdatesButton);

            var externalLinkImage = new Image {
                Margin = new Thickness(6, 4, 0, 0),
                HeightRequest = 12,
                Source = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString("externalLinkIcon"),
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 12
            };
            var externalLinkTap = new TapGestureRecognizer();
            externalLinkTap.Tapped += FormularyUpdates_Tapped;
            externalLinkImage.GestureRecognizers.Add(externalLinkTap);
            formularyUpdatesLayout.Children.Add(externalLinkImage);
            availableContent.Children.Add(formularyUpdatesLayout);

            // Pharmacy deductible
            deductibleBlock.Padding = new Thickness(10, 0, 10, 18);
            deductibleBlock.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPharmacyDeductibleBlockVisible"));
            deductibleBlock.Spacing = 10;
            deductibleBlock.Children.Add(new Separator { Margin = new Thickness(0, 0, 0, 8) });

            var pharmacyDeductibleTitle = new Label { Style = titleLabelStyle };
            pharmacyDeductibleTitle.SetBinding(Label.TextProperty, new Binding(".", converter: dictionaryConverter, converterParameter: "benefits.prescriptionDrugCoverageView.pharmacyDeductibleTitle"));
            deductibleBlock.Children.Add(pharmacyDeductibleTitle);

            var rxDeductibleLabel = new Label { FontSize = 17, Style = subtitleLabelStyle };
            rxDeductibleLabel.SetBinding(Label.TextProperty, new Binding("RxDeductible"));
            deductibleBlock.Children.Add(rxDeductibleLabel);

            var pharmacyDeductibleLink = new MiddleLinkLabel();
            pharmacyDeductibleLink.FontSize = 15;
            pharmacyDeductibleLink.LinkColor = (Color)FindResource("LinkColor");
            pharmacyDeductibleLink.SetBinding(MiddleLinkLabel.ModalPageDescriptionProperty, new Binding(".", converter: dictionaryConverter, converterParameter: "benefits.prescriptionDrugCoverageView.pharmacyDeductibleModalDescription"));
            pharmacyDeductibleLink.SetBinding(MiddleLinkLabel.ModalPageTitleProperty, new Binding(".", converter: dictionaryConverter, converterParameter: "benefits.prescriptionDrugCoverageView.pharmacyDeductibleModalTitle"));
            pharmacyDeductibleLink.SetBinding(MiddleLinkLabel.SourceTextProperty, new Binding(".", converter: dictionaryConverter, converterParameter: "benefits.prescriptionDrugCoverageView.pharmacyDeductibleDescription"));
            pharmacyDeductibleLink.TextColor = (Color)FindResource("DefaultTextColor");
            deductibleBlock.Children.Add(pharmacyDeductibleLink);
            availableContent.Children.Add(deductibleBlock);

            // Preventive drugs
            var preventiveSeparator = new Separator { Margin = new Thickness(10, 0, 10, 0) };
            var preventiveSeparatorTrigger = new DataTrigger(typeof(Separator)) {
                Binding = new Binding("PreventiveDrugDeductibleCarveout", converter: stringToUpper, converterParameter: "True"),
                Value = "no"
            };
            preventiveSeparatorTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            preventiveSeparator.Triggers.Add(preventiveSeparatorTrigger);
            availableContent.Children.Add(preventiveSeparator);

            var preventiveContent = new StackLayout {
                Margin = new Thickness(0, 12, 0, 10),
                Padding = new Thickness(0),
                Spacing = 0
            };
            var preventiveContentTrigger = new DataTrigger(typeof(StackLayout)) {
                Binding = new Binding("PreventiveDrugDeductibleCarveout", converter: stringToUpper, converterParameter: "True"),
                Value = "no"
            };
            preventiveContentTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            preventiveContent.Triggers.Add(preventiveContentTrigger);

            var preventiveTitle = new Label { Margin = new Thickness(10, 0, 10, 0), Style = titleLabelStyle };
            preventiveTitle.SetBinding(Label.TextProperty, new Binding(".", converter: dictionaryConverter, converterParameter: "benefits.prescriptionDrugCoverageView.preventiveDrugsTitle"));
            preventiveContent.Children.Add(preventiveTitle);

            var preventiveBox = new StackLayout {
                Margin = new Thickness(0, 11, 0, 15),
                Padding = new Thickness(11, 21, 20, 10),
                BackgroundColor = (Color)FindResource("BasicBackgroundColor"),
                Spacing = 0
            };

            var benefitTitleGrid = new Grid();
            var benefitTitle = new Label { HorizontalOptions = LayoutOptions.Start, Style = subtitleLabelStyle };
            benefitTitle.SetBinding(Label.TextProperty, new Binding(".", converter: dictionaryConverter, converterParameter: "benefits.prescriptionDrugCoverageView.benefitTitle"));
            benefitTitleGrid.Children.Add(benefitTitle);
            preventiveBox.Children.Add(benefitTitleGrid);

            var carveoutGrid = new Grid();
            var carveoutLabel = new Label { FontSize = 24, HorizontalOptions = LayoutOptions.Start };
            carveoutLabel.SetBinding(Label.TextProperty, new Binding("PreventiveDrugDeductibleCarveout"));
            carveoutLabel.VerticalOptions = LayoutOptions.Center;
            carveoutGrid.Children.Add(carveoutLabel);
            preventiveBox.Children.Add(carveoutGrid);

            preventiveContent.Children.Add(preventiveBox);
            availableContent.Children.Add(preventiveContent);

            availableContent.Children.Add(new Separator { Margin = new Thickness(5, 0, 5, 0) });

            // Tiers
            var tiersRepeater = new Repeater { Margin = new Thickness(0, 15, 0, 10) };
            tiersRepeater.SetBinding(Repeater.ItemsSourceProperty, new Binding("Tiers"));
            var tierTemplate = new DataTemplate();
            ((IDataTemplate)tierTemplate).LoadTemplate = CreateTierCell;
            tiersRepeater.SetValue(Repeater.ItemTemplateProperty, tierTemplate);
            availableContent.Children.Add(tiersRepeater);

            // Amount notice
            var noticeLayout = new StackLayout {
                Margin = new Thickness(5, 0, 5, 20),
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };
            var asteriskLabel = new Label {
                Margin = new Thickness(0),
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Start,
                Text = "*",
                VerticalOptions = LayoutOptions.Start
            };
            noticeLayout.Children.Add(asteriskLabel);

            var noticeTextLayout = new StackLayout { Margin = new Thickness(0) };
            var noticeLabel = new Label { FontSize = 16 };
            noticeLabel.SetBinding(Label.TextProperty, new Binding(".", converter: dictionaryConverter, converterParameter: "benefits.prescriptionDrugCoverageView.amountNoticeText"));
            noticeTextLayout.Children.Add(noticeLabel);
            noticeLayout.Children.Add(noticeTextLayout);
            availableContent.Children.Add(noticeLayout);

            sectionContent.Children.Add(availableContent);
            sectionTemplate.Children.Add(sectionContent);
            frame.Content = sectionTemplate;
            Content = frame;
        }

        /// <summary>
        /// Serves as the DataTemplate loader for the tiers repeater. Each call builds a fresh cell
        /// whose bindings resolve against one tier item through Tier, Description, Order30DayValue
        /// and Order90DayValue. Dictionary-keyed labels pass the whole item to the converter, with
        /// the text key as the parameter.
        /// </summary>
        private ViewCell CreateTierCell()
        {
            var tierTitleLabel = new Label
            {
                Margin = new Thickness(5, 0, 0, 0),
                Style = (Style)FindResource("TitleLabelStyle"),
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            tierTitleLabel.SetBinding(Label.TextProperty, CreateDictionaryBinding("benefits.prescriptionDrugCoverageView.tierTitle"));

            var tierLabel = new Label
            {
                Margin = new Thickness(0),
                FontSize = 18,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)FindResource("SubtitleLabelStyle"),
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            tierLabel.SetBinding(Label.TextProperty, "Tier");

            // The tier value sits inside a fixed 28 by 28 grid that forms the badge.
            var tierBadgeLayout = new RelativeLayout();
            ((System.Collections.Generic.ICollection<Xamarin.Forms.View>)tierBadgeLayout.Children).Add(tierLabel);

            var tierBadge = new Grid
            {
                Margin = new Thickness(14, 4, 0, 0),
                Padding = new Thickness(0),
                HeightRequest = 28,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 28
            };
            tierBadge.Children.Add(tierBadgeLayout);

            // The first dollar sign is set to the paid color directly, so it shows paid for every
            // tier. The later labels keep the gray Dollar style color unless a tier trigger
            // matches.
            var firstDollarLabel = CreateDollarLabel();
            firstDollarLabel.TextColor = (Color)FindResource("PaidStatusColor");

            var header = new FlexLayout
            {
                Margin = new Thickness(5, 0, 5, 5)
            };
            header.Children.Add(tierTitleLabel);
            header.Children.Add(tierBadge);
            header.Children.Add(firstDollarLabel);
            // Dollar n turns paid when Tier is any of n through 5. For Tier "3", the first three
            // dollars are paid-colored and the fourth and fifth stay gray.
            header.Children.Add(CreateDollarLabel("2", "3", "4", "5"));
            header.Children.Add(CreateDollarLabel("3", "4", "5"));
            header.Children.Add(CreateDollarLabel("4", "5"));
            header.Children.Add(CreateDollarLabel("5"));

            var descriptionLabel = new Label
            {
                Margin = new Thickness(8, 0, 8, 16),
                FontSize = 16
            };
            descriptionLabel.SetBinding(Label.TextProperty, "Description");

            var benefitTitleLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                Style = (Style)FindResource("SubtitleLabelStyle")
            };
            benefitTitleLabel.SetBinding(Label.TextProperty, CreateDictionaryBinding("benefits.prescriptionDrugCoverageView.benefitTitle"));

            var payTitleLabel = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                Style = (Style)FindResource("SubtitleLabelStyle")
            };
            payTitleLabel.SetBinding(Label.TextProperty, CreateDictionaryBinding("benefits.prescriptionDrugCoverageView.payTitle"));

            var titleGrid = new Grid
            {
                Margin = new Thickness(0, 0, 0, 10)
            };
            titleGrid.Children.Add(benefitTitleLabel);
            titleGrid.Children.Add(payTitleLabel);

            var order30DayLabel = new Label
            {
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            order30DayLabel.SetBinding(Label.TextProperty, CreateDictionaryBinding("benefits.prescriptionDrugCoverageView.mailOrder30DayRetailText"));

            var copayLabel = new Label
            {
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            copayLabel.SetBinding(Label.TextProperty, CreateDictionaryBinding("benefits.prescriptionDrugCoverageView.copayCoInsuranceText"));

            var order30DayTexts = new StackLayout
            {
                Margin = new Thickness(0, 0, 30, 0)
            };
            order30DayTexts.Children.Add(order30DayLabel);
            order30DayTexts.Children.Add(copayLabel);

            var order30DayValueLabel = new Label
            {
                FontSize = 24,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End
            };
            order30DayValueLabel.SetBinding(Label.TextProperty, "Order30DayValue");

            var order30DayGrid = new Grid();
            order30DayGrid.Children.Add(order30DayTexts);
            order30DayGrid.Children.Add(order30DayValueLabel);

            var order90DayLabel = new Label
            {
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            order90DayLabel.SetBinding(Label.TextProperty, CreateDictionaryBinding("benefits.prescriptionDrugCoverageView.mailOrder90DayText"));

            var order90DayValueLabel = new Label
            {
                FontSize = 24,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End
            };
            order90DayValueLabel.SetBinding(Label.TextProperty, "Order90DayValue");

            var order90DayGrid = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0)
            };
            order90DayGrid.Children.Add(order90DayLabel);
            order90DayGrid.Children.Add(order90DayValueLabel);

            // TargetNullValue maps a null Order90DayValue to "", so both a missing value and an
            // empty string hide the whole 90-day section, including its separator.
            var order90DayTrigger = new DataTrigger(typeof(StackLayout))
            {
                Binding = new Binding("Order90DayValue") { TargetNullValue = "" },
                Value = ""
            };
            order90DayTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });

            var order90DaySection = new StackLayout
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                Spacing = 0
            };
            order90DaySection.Triggers.Add(order90DayTrigger);
            order90DaySection.Children.Add(new Controls.Separator { Margin = new Thickness(0, 5, 0, 7) });
            order90DaySection.Children.Add(order90DayGrid);

            var costsSection = new StackLayout
            {
                Padding = new Thickness(12, 20, 20, 16),
                BackgroundColor = (Color)FindResource("BasicBackgroundColor")
            };
            costsSection.Children.Add(titleGrid);
            costsSection.Children.Add(order30DayGrid);
            // The costs box always shows the header row and the 30-day row; only the 90-day
            // section can be hidden.
            costsSection.Children.Add(order90DaySection);

            var content = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 0
            };
            content.Children.Add(header);
            content.Children.Add(descriptionLabel);
            content.Children.Add(costsSection);
            content.Children.Add(new Controls.Separator { Margin = new Thickness(5, 23, 5, 12) });

            return new ViewCell { View = content };
        }

        /// <summary>
        /// Starts from the Dollar style, which supplies the "$" text, the gray DisabledColor and
        /// the margins. It then adds one DataTrigger per given tier string that switches the text
        /// to the paid color when the item's Tier equals that string. With no arguments, the label
        /// stays gray unless its color is set afterwards.
        /// </summary>
        private Label CreateDollarLabel(params string[] paidTiers)
        {
            var label = new Label
            {
                Style = (Style)FindResource("Dollar")
            };
            foreach (var tier in paidTiers)
            {
                var trigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("Tier"),
                    Value = tier
                };
                trigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource("PaidStatusColor") });
                label.Triggers.Add(trigger);
            }
            return label;
        }

        /// <summary>
        /// The converter is the instance InitializeComponent registers in this view's Resources, so
        /// this works only after that method has run.
        /// </summary>
        private Binding CreateDictionaryBinding(string key)
        {
            return new Binding(".", converter: (IValueConverter)FindResource("DictionaryConverter"), converterParameter: key);
        }

        /// <summary>
        /// Looks in the view's own Resources first, then in the application's, and returns null
        /// when neither has the key. It checks that Application.Current and its resources exist and
        /// uses TryGetValue instead of the indexer.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
	}
}
