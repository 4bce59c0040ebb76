using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views/Componenets/Benefits/PrescriptionDrugCoverageView.xaml")]
    public partial class PrescriptionDrugCoverageView : Xamarin.Forms.ContentView
    {
        /// <summary>
        /// Builds the template for one tier row: a header with the tier badge and five dollar
        /// markers, a description, a costs block, and a closing separator.
        /// </summary>
        private ViewCell CreateTierCell()
        {
            // The labels are built in code and bound by path, so each property name used here must
            // match the tier item type exactly, or that field silently shows nothing.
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

            // tierLabel sits inside a RelativeLayout within a fixed 28 by 28 grid, so the tier
            // text stays centred in a square badge.
            var tierBadgeLayout = new RelativeLayout();
            tierBadgeLayout.Children.Add(tierLabel);

            var tierBadge = new Grid
            {
                Margin = new Thickness(14, 4, 0, 0),
                Padding = new Thickness(0),
                HeightRequest = 28,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 28
            };
            tierBadge.Children.Add(tierBadgeLayout);

            // The first marker is always coloured, so every tier shows at least one paid dollar
            // sign.
            var firstDollarLabel = CreateDollarLabel();
            firstDollarLabel.TextColor = (Color)FindResource("PaidStatusColor");

            var header = new FlexLayout
            {
                Margin = new Thickness(5, 0, 5, 5)
            };
            header.Children.Add(tierTitleLabel);
            header.Children.Add(tierBadge);
            header.Children.Add(firstDollarLabel);
            // Dollar markers fill cumulatively: a row with Tier "3" colours the first three
            // markers, since markers two and three both list "3" and markers four and five do not.
            // A tier value outside "2" to "5" colours only the first marker.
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
            // Both titles share one grid cell and are held apart only by their Start and End
            // alignment, so long texts can overlap.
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
            // The texts and the value share one cell. The 30 right margin on the text stack keeps
            // the texts from running under the right-aligned value.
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

            // The binding turns a null Order90DayValue into "", so null and empty both match Value
            // "" and hide the whole 90-day section, separator included. Any other value, even
            // whitespace, leaves it visible.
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
        /// Colours one dollar marker for each listed tier value: the marker turns PaidStatusColor
        /// when the row's Tier string equals one of them, and otherwise keeps the "Dollar" style
        /// colour. With no arguments the label never changes colour.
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

        private Binding CreateDictionaryBinding(string key)
        {
            // Binds to the whole binding context and lets DictionaryConverter resolve the
            // localized text for the key passed as converter parameter. This ties the text to the
            // cell's context object rather than to a property of it.
            return new Binding(".", converter: (IValueConverter)FindResource("DictionaryConverter"), converterParameter: key);
        }

        /// <summary>
        /// Looks in this view's own resources first, then in the application's. It returns null
        /// when neither has the key, so the casts to Style and IValueConverter yield null, while
        /// the unboxing casts to Color throw.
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
