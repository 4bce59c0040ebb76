/*
 * Builds a white navigation bar as a grid with two rows: a back arrow in a fixed 40-wide left
 * column, a title label in the remaining width, and a 1-high grey line under both. The label is
 * bound to this control's own Title, so setting Title changes the visible text. Tapping either the
 * arrow or the area around it publishes a "back" message through MessagingCenter with this panel
 * as sender, and handling it is left to subscribers.
 */
using System;
using Xamarin.Forms;

namespace Member.NativeApp.Views.Controls
{
    public class CarouselNavigationBarPanel : Grid
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create("Title", typeof(string), typeof(NavigationBarPanel), string.Empty,
                BindingMode.TwoWay);

        public CarouselNavigationBarPanel()
        {
            // Makes the label's "Title" binding resolve against this control instead of an
            // inherited context.
            BindingContext = this;
            VerticalOptions = LayoutOptions.Center;
            BackgroundColor = Color.White;
            RowSpacing = 0;

            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
            ColumnDefinitions.Add(new ColumnDefinition());
            
            RowDefinitions.Add(new RowDefinition());
            // Row 0 takes the remaining height, and row 1 holds only the 1-high border line.
            RowDefinitions.Add(new RowDefinition { Height = 1 });

            var backButtonLayout = new StackLayout
            {
                WidthRequest = 25,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = 0,
                Padding = new Thickness(10,15,5,5)
            };

            // Both the image button and the layout's tap recognizer use this one command, so a tap
            // on either sends the same message.
            var backCommand = new Command(() => { MessagingCenter.Send(this, "back"); });
            backButtonLayout.Children.Add(new Xamarin.Forms.ImageButton()
            {
               Source = ImageSource.FromFile("backArrow"),
               WidthRequest = 10,
               HeightRequest = 18,
               VerticalOptions = LayoutOptions.Center,
               HorizontalOptions = LayoutOptions.Center,
               BackgroundColor = Color.Transparent,
               Command = backCommand
            });
            backButtonLayout.GestureRecognizers.Add(new TapGestureRecognizer {Command = backCommand});
            SetColumn(backButtonLayout, 0);
            SetRow(backButtonLayout, 0);

            

            // The right margin of 30 shrinks the label's area, so with Center alignment the
            // label's centre sits 15 units left of the centre of column 1.
            var label = new Label
            {
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 18,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0,0,30,0)
            };
            label.SetBinding(Label.TextProperty, "Title");

            SetColumn(label, 1);
            SetRow(label, 0);
            

            var borderLine = new BoxView
            {
                BackgroundColor = Color.FromRgb(198, 204, 210),
                HeightRequest = 1,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            SetColumn(borderLine, 0);
            SetRow(borderLine, 1);
            // Spanning both columns makes the line run the full width, under both the back button
            // and the title.
            SetColumnSpan(borderLine, 2);

            Children.Add(backButtonLayout);
            Children.Add(label);
            Children.Add(borderLine);
        }

        public string Title
        {
            get { return (string) GetValue(TitleProperty); }
            set
            {
                // The comparison is ordinal, so a value that differs only in case is still stored,
                // and an identical value raises no change notification.
                if (string.Equals(Title, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetValue(TitleProperty, value);
                OnPropertyChanged(nameof(Title));
            }
        }

       
    }
}
