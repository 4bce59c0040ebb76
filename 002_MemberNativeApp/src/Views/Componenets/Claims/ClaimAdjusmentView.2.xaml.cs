using System;

using Member.NativeApp.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.Claims
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimAdjusmentView : ContentView
    {
        private const string EmptyValue = "―";
        private const string CurrencyFormat = "{0:C}";

        public ClaimAdjusmentView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds one cell per adjustment: ID, date, billed, allowed and member share rows, with a
        /// separator after each row but the last.
        /// </summary>
        internal ViewCell CreateAdjustmentCell()
        {
            var stack = new StackLayout
            {
                Padding = new Thickness(0, 10, 0, 10)
            };

            var idRow = CreateInfoRow();
            idRow.Children.Add(CreateRowLabel("claims.claimDetailsPage.adjusmentSection.adjustedIDLabel"));
            idRow.Children.Add(CreateValueLabel(new Binding("ClaimId")));
            stack.Children.Add(idRow);
            stack.Children.Add(CreateSeparator());

            var dateRow = CreateInfoRow();
            dateRow.Children.Add(CreateRowLabel("claims.claimDetailsPage.adjusmentSection.dateAdjustedLabel"));
            // The date falls back to the dash on null or binding failure, like the amounts do. The
            // ID binding has no fallback, so a null ID leaves the label empty.
            dateRow.Children.Add(CreateValueLabel(new Binding("DateAdjustedFormated")
            {
                TargetNullValue = EmptyValue,
                FallbackValue = EmptyValue
            }));
            stack.Children.Add(dateRow);
            stack.Children.Add(CreateSeparator());

            var billedRow = CreateInfoRow();
            var billedHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetColumn(billedHeader, 0);
            var billedLabel = CreateRowLabel("claims.claimDetailsPage.adjusmentSection.amountBilledLabel");
            // Clears the column that CreateRowLabel set, since this label now sits inside the
            // header stack rather than directly in the row grid; the header itself takes column 0.
            Grid.ClearValue(billedLabel);
            billedHeader.Children.Add(billedLabel);
            billedHeader.Children.Add(CreateTooltipIcon(BilledAmountTooltip_Tapped));
            billedRow.Children.Add(billedHeader);
            billedRow.Children.Add(CreateValueLabel(CreateCurrencyBinding("AmountBilled")));
            stack.Children.Add(billedRow);
            stack.Children.Add(CreateSeparator());

            var allowedRow = CreateInfoRow();
            var allowedHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetColumn(allowedHeader, 0);
            var allowedLabel = CreateRowLabel("claims.claimDetailsPage.adjusmentSection.allowedAmountLabel");
            Grid.ClearValue(allowedLabel);
            allowedHeader.Children.Add(allowedLabel);
            allowedHeader.Children.Add(CreateTooltipIcon(AllowedAmountTooltip_Tapped));
            allowedRow.Children.Add(allowedHeader);
            allowedRow.Children.Add(CreateValueLabel(CreateCurrencyBinding("AllowedAmount")));
            stack.Children.Add(allowedRow);
            stack.Children.Add(CreateSeparator());

            var responsibilityRow = CreateInfoRow();
            // A FlexLayout is used here rather than a horizontal StackLayout, so the label and
            // icon follow flex layout rules instead of a fixed horizontal stack.
            var responsibilityHeader = new FlexLayout();
            Grid.SetColumn(responsibilityHeader, 0);
            var responsibilityLabel = CreateRowLabel("claims.claimDetailsPage.adjusmentSection.yourResponsibilityLabel");
            Grid.ClearValue(responsibilityLabel);
            responsibilityLabel.TextColor = Color.Black;
            responsibilityHeader.Children.Add(responsibilityLabel);
            responsibilityHeader.Children.Add(CreateTooltipIcon(YourResponsibilityTooltip_Tapped));
            responsibilityRow.Children.Add(responsibilityHeader);
            responsibilityRow.Children.Add(CreateValueLabel(CreateCurrencyBinding("YourResponsibility")));
            stack.Children.Add(responsibilityRow);

            return new ViewCell
            {
                View = stack
            };
        }

        private ClaimDetailsInfoRow CreateInfoRow()
        {
            var row = new ClaimDetailsInfoRow();
            // Binds the row's context to the same object as the cell, so paths like "ClaimId"
            // resolve on the adjustment item.
            row.SetBinding(BindingContextProperty, new Binding("."));
            row.Style = FindResource<Style>("RowClaimInfoStyle");
            return row;
        }

        private Label CreateRowLabel(string dictionaryKey)
        {
            var label = new Label();
            Grid.SetColumn(label, 0);
            label.Style = FindResource<Style>("RowLabelStyle");
            // The "." path passes the whole binding context to DictionaryConverter, and the key
            // travels as the converter parameter, so the context itself never supplies the label
            // text.
            label.SetBinding(Label.TextProperty, new Binding(".",
                converter: FindResource<IValueConverter>("DictionaryConverter"),
                converterParameter: dictionaryKey));
            return label;
        }

        private static Label CreateValueLabel(BindingBase textBinding)
        {
            var label = new Label
            {
                FontSize = 16,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(label, 1);
            label.SetBinding(Label.TextProperty, textBinding);
            return label;
        }

        private static Binding CreateCurrencyBinding(string path)
        {
            // Currency formatting uses the current culture. A null value shows the dash through
            // TargetNullValue, and a missing path or failed binding shows it through
            // FallbackValue.
            return new Binding(path, stringFormat: CurrencyFormat)
            {
                FallbackValue = EmptyValue,
                TargetNullValue = EmptyValue
            };
        }

        private Separator CreateSeparator()
        {
            return new Separator
            {
                Style = FindResource<Style>("RowSeparartorStyle")
            };
        }

        private TooltipIcon CreateTooltipIcon(EventHandler tapped)
        {
            var icon = new TooltipIcon
            {
                Style = FindResource<Style>("TooltipIcon")
            };
            var tap = new TapGestureRecognizer();
            // The handler is subscribed and never removed. The icon keeps a reference to this view
            // for as long as the icon is alive.
            tap.Tapped += tapped;
            icon.GestureRecognizers.Add(tap);
            return icon;
        }

        private T FindResource<T>(string key)
        {
            Element element = this;
            while (element != null)
            {
                // Walks up from this view through each parent's Resources, so a key defined nearer
                // the view wins over one defined higher up.
                if (element is VisualElement visual && visual.Resources != null && visual.Resources.TryGetValue(key, out var value))
                {
                    // The cast throws InvalidCastException if the resource under this key is not a
                    // T.
                    return (T)value;
                }
                element = element.Parent;
            }

            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
            {
                return (T)appValue;
            }

            // With no resource found, this returns null for reference types, so the Style or
            // converter is left unset and no exception is raised.
            return default(T);
        }
    }
}
