/*
 * Builds a banner with a translucent blue background and a 16x16 notification icon in a fixed
 * 24-unit left column. The string constructor chains to the parameterless one and then adds the
 * message label in the second column, so the parameterless constructor alone yields only the icon.
 */
using Xamarin.Forms;

namespace Member.NativeApp.Views.Controls
{
    public class NotificationMessage : Grid
    {
        public NotificationMessage()
        {
            BindingContext = this;
            RowSpacing = 0;
            ColumnSpacing = 0;
            Padding = new Thickness(12, 20, 12, 20);
            // An alpha of 25 out of 255 gives roughly 10% opacity.
            BackgroundColor = Color.FromRgba(27, 128, 177, 25);
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(24) });
            ColumnDefinitions.Add(new ColumnDefinition());
            var notificationIcon = new Image
            {
                Source = ImageSource.FromFile("notificationIcon"),
                HeightRequest = 16,
                WidthRequest = 16,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start
            };
            SetColumn(notificationIcon, 0);
            Children.Add(notificationIcon);
        }

        public NotificationMessage(string messageText):this()
        {
            // The style is fetched by indexing and cast directly, so the "AlertMessagesLabel" key
            // must exist in the application resources and hold a Style.
            var messageLabel = new Label
            {
                Margin = new Thickness(6, 2, 0, 0),
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Start,
                Style = (Style)Application.Current.Resources["AlertMessagesLabel"],
                Text = messageText
            };
            SetColumn(messageLabel, 1);
            Children.Add(messageLabel);
        }
    }
}
