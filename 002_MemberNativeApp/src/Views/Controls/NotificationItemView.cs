/*
 * Renders one notification as a three-column grid: a colour-dependent icon, the HTML message, and
 * an optional close icon. Red and Yellow each get their own background and icon, and any other
 * colour falls through to the default pair. The message is shown in a web view on iOS and in an
 * HtmlLabel on Android; on any other platform the middle column stays empty. Tapping the close
 * icon hides this item and then sets the owning NotificationPanel's visibility according to
 * whether any of its children is still visible.
 */
using System.Linq;
using Member.NativeApp.Models;
using LabelHtml.Forms.Plugin.Abstractions;
using Xamarin.Forms;

namespace Member.NativeApp.Views.Controls
{
    public class NotificationItemView : Grid
    {
        private NotificationPanel _parentPanel;

        /// <summary>
        /// The setter raises PropertyChanged only when a different panel reference is assigned.
        /// </summary>
        private NotificationPanel ParentPanel
        {
            get { return _parentPanel; }
            set
            {
                if (Equals(_parentPanel, value))
                {
                    return;
                }

                _parentPanel = value;
                OnPropertyChanged();
            }
        }
        public NotificationItemView(string htmlMessage, NotificationColor color, bool closeEnabled, NotificationPanel parentPanel)
        {
            // With a null parent, ParentPanel stays null and closing the item hides only this
            // view.
            if (parentPanel != null)
            {
                ParentPanel = parentPanel;
            }
            // Child elements inherit this view as their binding context.
            BindingContext = this;

            ColumnSpacing = 0;
            RowSpacing = 0;
            // Auto, Star, Auto: the icon and close columns size to their content and the message
            // takes the remaining width.
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var notificationIcon = new Image
            {
                VerticalOptions = LayoutOptions.Start
            };
            switch (color)
            {
                case NotificationColor.Red:
                    BackgroundColor = Color.FromHex("#FFE5E5");
                    notificationIcon.Source = ImageSource.FromFile("alertIcon");
                    break;
                case NotificationColor.Yellow:
                    BackgroundColor = Color.FromHex("#FCF6D6");
                    notificationIcon.Source = ImageSource.FromFile("warning");
                    break;
                default:
                    BackgroundColor = Color.FromHex("#E8F2F7");
                    notificationIcon.Source = ImageSource.FromFile("notificationIcon");
                    break;
            }

            var notificationIconLayout = new StackLayout
            {
                Padding = new Thickness(10, 10, 0, 10)
            };
            notificationIconLayout.Children.Add(notificationIcon);
            SetColumn(notificationIconLayout, 0);
            Children.Add(notificationIconLayout);

            // On iOS the HTML string becomes the web view's source instead of label text.
            if (Device.RuntimePlatform == Device.iOS)
            {
                var message = new EmbeddedContentWebView
                {
                    Source = new HtmlWebViewSource
                    {
                        Html = htmlMessage
                    }
                };
                SetColumn(message, 1);
                Children.Add(message);
            }
            else if(Device.RuntimePlatform == Device.Android)
            {
                var message = new LabelHtml.Forms.Plugin.Abstractions.HtmlLabel()
                {
                    Padding = new Thickness(10),
                    Text = htmlMessage
                };

                // The resource dictionary is searched by key; if "NotificationMessage" is absent
                // or is not a Style, the result is null and the label keeps its default look.
                Style style = Application.Current.Resources.FirstOrDefault(r => r.Key == "NotificationMessage").Value as Style;
                if (style != null)
                {
                    message.Style = style;
                }

                SetColumn(message, 1);
                Children.Add(message);
            }

            if (closeEnabled)
            {
                var closeButton = new Image
                {
                    Source = ImageSource.FromFile("closeButton"),
                    VerticalOptions = LayoutOptions.Start
                };
                var closeLayout = new StackLayout
                {
                    Padding = new Thickness(0, 10, 10, 10)
                };

                // The recognizer sits on the padded layout, so the tappable area includes the
                // 10-unit padding around the close image.
                var closeTapped = new TapGestureRecognizer();
                closeTapped.Tapped += (s, e) =>
                {
                    CloseTapped();
                };
                closeLayout.GestureRecognizers.Add(closeTapped);
                closeLayout.Children.Add(closeButton);
                SetColumn(closeLayout, 2);
                Children.Add(closeLayout);
            }
        }

        private void CloseTapped()
        {
            // Hiding this item first means the visibility check below already counts it as
            // invisible.
            IsVisible = false;
            CheckVisibility();
        }

        private void CheckVisibility()
        {
            if (ParentPanel != null && ParentPanel.Children != null)
            {
                var somethingsVisible = false;
                // Example: a panel shows a red and a yellow item; closing the red one leaves the
                // yellow visible, so the panel stays shown; closing the yellow one next leaves
                // none visible, so the panel is hidden.
                foreach (var child in ParentPanel.Children)
                {
                    if (child.IsVisible)
                    {
                        somethingsVisible = true;
                    }
                }

                if (somethingsVisible == false)
                {
                    ParentPanel.IsVisible = false;
                }
                else
                {
                    // The panel is also made visible again here whenever at least one child is
                    // still visible.
                    ParentPanel.IsVisible = true;
                }
            }
        }
    }
}
