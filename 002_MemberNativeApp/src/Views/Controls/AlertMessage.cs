using Xamarin.Forms;

namespace Member.NativeApp.Views.Controls
{
    /// <summary>
    /// An alert strip: an alert icon in a 24-unit column 0 and the Message text in column 1.
    /// Content placed in the alert from XAML (a layout in Grid.Column 1) shows in place of an empty
    /// Message. Visibility is left to the page: pages hide their alerts with a style and show one
    /// with a trigger; Margin also comes from those styles.
    /// </summary>
    public class AlertMessage : Grid
    {
        public static readonly BindableProperty MessageProperty =
            BindableProperty.Create(nameof(Message), typeof(string), typeof(AlertMessage), null,
                propertyChanged: (b, o, n) => ((AlertMessage)b).UpdateMessage());

        readonly Label messageLabel;

        public AlertMessage()
        {
            RowSpacing = 0;
            ColumnSpacing = 0;
            Padding = new Thickness(12, 14, 12, 14);
            BackgroundColor = Color.FromHex("#F7E8E8");
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(24) });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var icon = new Image
            {
                Source = "alertIcon",
                WidthRequest = 16,
                HeightRequest = 16,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 2, 0, 0)
            };
            SetColumn(icon, 0);
            Children.Add(icon);

            messageLabel = new Label
            {
                Margin = new Thickness(6, 0, 0, 0),
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Start,
                IsVisible = false
            };
            var style = ControlResources.Get<Style>("AlertMessagesLabel", null);
            if (style != null)
            {
                messageLabel.Style = style;
            }
            else
            {
                messageLabel.FontSize = 14;
                messageLabel.TextColor = Color.FromHex("#3A3A3A");
            }

            SetColumn(messageLabel, 1);
            Children.Add(messageLabel);
        }

        /// <summary>The alert text (pages bind it to a dictionary entry).</summary>
        public string Message
        {
            get => (string)GetValue(MessageProperty);
            set => SetValue(MessageProperty, value);
        }

        void UpdateMessage()
        {
            messageLabel.Text = Message;
            messageLabel.IsVisible = !string.IsNullOrEmpty(Message);
        }
    }
}
