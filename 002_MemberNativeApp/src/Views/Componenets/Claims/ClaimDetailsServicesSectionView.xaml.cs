/*
 * Builds a claim's services card in code. InitializeComponent registers converters and styles in
 * Resources, then nests a Repeater bound to the context's LineItems inside a section grid and a
 * frame. CreateLineItemCell builds each line item's cell and looks up the registered styles by
 * key, so it relies on InitializeComponent having run first.
 */
using Member.NativeApp.Converters;
using Member.NativeApp.Views.Controls;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.Claims
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimDetailsServicesSectionView : ContentView
    {
        ClaimDetailsServicesSectionView View;

        public ClaimDetailsServicesSectionView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Status of the claim, shown for a service that has no status of its own.
        /// </summary>
        public string Status { set; get; }

        public bool ErrorOccured { set; get; }

        private void InitializeComponent()
        {
            View = this;

            var dictionaryConverter = new DictionaryConverter();

            var styles = new ResourceDictionary();

            var labelStyle = new Style(typeof(Label));
            labelStyle.Setters.Add(new Setter { Property = Label.VerticalOptionsProperty, Value = LayoutOptions.Center });
            styles.Add(labelStyle);

            var stackStyle = new Style(typeof(StackLayout));
            stackStyle.Setters.Add(new Setter { Property = StackLayout.SpacingProperty, Value = 0d });
            stackStyle.Setters.Add(new Setter { Property = StackLayout.PaddingProperty, Value = new Thickness(0) });
            stackStyle.Setters.Add(new Setter { Property = StackLayout.MarginProperty, Value = new Thickness(0) });
            styles.Add(stackStyle);

            var rowLabelStyle = new Style(typeof(Label));
            rowLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 16d });
            rowLabelStyle.Setters.Add(new Setter { Property = Label.VerticalOptionsProperty, Value = LayoutOptions.Center });
            rowLabelStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            rowLabelStyle.Setters.Add(new Setter
            {
                Property = Label.FontFamilyProperty,
                Value = new OnPlatform<string>
                {
                    Android = "SourceSansPro-SemiBold.ttf#SourceSansPro-SemiBold",
                    iOS = "SourceSansPro-SemiBold"
                }
            });
            rowLabelStyle.Setters.Add(new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.TailTruncation });
            styles.Add("RowLabelStyle", rowLabelStyle);

            var rowSeparatorStyle = new Style(typeof(Separator));
            rowSeparatorStyle.Setters.Add(new Setter { Property = Separator.MarginProperty, Value = new Thickness(4, 14, 4, 14) });
            styles.Add("RowSeparartorStyle", rowSeparatorStyle);

            var rowClaimInfoStyle = new Style(typeof(ClaimDetailsInfoRow));
            rowClaimInfoStyle.Setters.Add(new Setter { Property = ClaimDetailsInfoRow.MarginProperty, Value = new Thickness(4, 0, 4, 0) });
            styles.Add("RowClaimInfoStyle", rowClaimInfoStyle);

            var stackClaimInfoStyle = new Style(typeof(StackLayout));
            stackClaimInfoStyle.Setters.Add(new Setter { Property = StackLayout.MarginProperty, Value = new Thickness(4, 0, 4, 0) });
            styles.Add("StackClaimInfoStyle", stackClaimInfoStyle);

            var tooltipIconStyle = new Style(typeof(TooltipIcon));
            tooltipIconStyle.Setters.Add(new Setter { Property = TooltipIcon.VerticalOptionsProperty, Value = LayoutOptions.Center });
            tooltipIconStyle.Setters.Add(new Setter { Property = TooltipIcon.MarginProperty, Value = new Thickness(5, 3, 8, 0) });
            styles.Add("TooltipIcon", tooltipIconStyle);

            Resources.Add("DictionaryConverter", dictionaryConverter);
            Resources.Add("StringToUpper", new StringToUpperConverter());
            Resources.Add("NegateBoolean", new NegateBooleanConverter());
            Resources.Add(styles);

            var frame = new ExtendedFrame();
            var sectionTemplate = new SectionTemplate(false, 11);
            sectionTemplate.RowDefinitions.Add(new RowDefinition());

            var stack = new StackLayout { Margin = new Thickness(0, 10, 0, 10) };
            Grid.SetRow(stack, 0);
            Grid.SetColumn(stack, 1);

            var titleLabel = new Label
            {
                Margin = new Thickness(10),
                FontSize = 16,
                Style = (Style)Application.Current.Resources["SemiBoldLabel"]
            };
            titleLabel.SetBinding(Label.TextProperty, new Binding(".", converter: dictionaryConverter, converterParameter: "claims.claimDetailsPage.servicesSection.title"));
            titleLabel.TextColor = (Color)Application.Current.Resources["VioletLabelColor"];
            stack.Children.Add(titleLabel);

            var lineItems = new Repeater();
            lineItems.SetValue(Repeater.IsStripedProperty, true);
            lineItems.SetBinding(Repeater.ItemsSourceProperty, "LineItems");
            lineItems.SetValue(StackLayout.SpacingProperty, 5d);
            var lineItemTemplate = new LineItemTemplate { root = this };
            var template = new DataTemplate(lineItemTemplate.LoadDataTemplate);
            lineItemTemplate.parentValues = new object[] { template, lineItems, stack, sectionTemplate, frame, this };
            lineItems.SetValue(Repeater.ItemTemplateProperty, template);
            stack.Children.Add(lineItems);

            sectionTemplate.Children.Add(stack);
            frame.SetValue(ContentProperty, sectionTemplate);
            SetValue(ContentProperty, frame);
        }

        /// <summary>
        /// Builds one cell per service line: name, date, status and amounts, with a separator
        /// after each row but the last.
        /// </summary>
        internal ViewCell CreateLineItemCell()
        {
            var stack = new StackLayout { Padding = new Thickness(0, 10, 0, 10) };
            // Each entry pairs a caption with a binding on the line item. Null values show a dash,
            // except Status, which falls back to the claim's Status as it stands when this cell is
            // built.
            var rows = new (string Label, BindingBase Value)[]
            {
                ("Service", new Binding("Name") { TargetNullValue = "―", FallbackValue = "―" }),
                ("Date of service", new Binding("DateOfService") { TargetNullValue = "―", FallbackValue = "―" }),
                ("Status", new Binding("Status") { TargetNullValue = Status ?? "―", FallbackValue = "―" }),
                ("Amount billed", new Binding("AmountBilled", stringFormat: "{0:C}") { TargetNullValue = "―", FallbackValue = "―" }),
                ("Allowed amount", new Binding("AllowedAmount", stringFormat: "{0:C}") { TargetNullValue = "―", FallbackValue = "―" }),
                ("Plan paid", new Binding("PlanPaid", stringFormat: "{0:C}") { TargetNullValue = "―", FallbackValue = "―" })
            };
            for (var i = 0; i < rows.Length; i++)
            {
                // Putting a separator before every row but the first places one between each pair
                // of rows, with none after the last.
                if (i > 0)
                    stack.Children.Add(new Separator { Style = (Style)Resources["RowSeparartorStyle"] });
                var row = new ClaimDetailsInfoRow { Style = (Style)Resources["RowClaimInfoStyle"] };
                // The caption goes in column 0 and the bound value in column 1 of the same row.
                row.Children.Add(new Label { Text = rows[i].Label, Style = (Style)Resources["RowLabelStyle"] }, 0, 0);
                var value = new Label { FontSize = 16, VerticalTextAlignment = TextAlignment.Center };
                value.SetBinding(Label.TextProperty, rows[i].Value);
                row.Children.Add(value, 1, 0);
                stack.Children.Add(row);
            }
            return new ViewCell { View = stack };
        }
    }
}
