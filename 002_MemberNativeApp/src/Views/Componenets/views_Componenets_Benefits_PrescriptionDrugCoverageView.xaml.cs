#pragma warning disable CS1591
using System.Reflection;
using Member.NativeApp.Converters;
using Member.NativeApp.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Member.NativeApp.Views.Componenets {
    public partial class PrescriptionDrugCoverageView : global::Xamarin.Forms.ContentView {
        /// <summary>
        /// Uses the runtime XAML loader when a resource loader or XAML file provider supplies
        /// content; otherwise builds the tree in code.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent() {
            if (global::Xamarin.Forms.Internals.ResourceLoader.IsEnabled) {
                var resourceLoader = new global::Xamarin.Forms.Internals.ResourceLoader.ResourceLoadingQuery();
                resourceLoader.AssemblyName = typeof(PrescriptionDrugCoverageView).GetTypeInfo().Assembly.GetName();
                resourceLoader.ResourcePath = "Views/Componenets/Benefits/PrescriptionDrugCoverageView.xaml";
                resourceLoader.Instance = this;
                bool resourceWasLoaded = global::Xamarin.Forms.Internals.ResourceLoader.CanProvideContentFor(resourceLoader);
                if (resourceWasLoaded) {
                    __InitComponentRuntime();
                    return;
                }
            }
            if (global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider != null && global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider(GetType()) != null) {
                __InitComponentRuntime();
                return;
            }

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
            var tierTemplateLoader = new PrescriptionDrugCoverageView.gc();
            tierTemplateLoader.parentValues = new object[] { tierTemplate, tiersRepeater, availableContent, sectionContent, sectionTemplate, frame, this };
            tierTemplateLoader.root = this;
            ((IDataTemplate)tierTemplate).LoadTemplate = tierTemplateLoader.LoadDataTemplate;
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
    }
}
#pragma warning restore CS1591
