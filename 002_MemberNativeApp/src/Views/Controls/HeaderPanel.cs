/*
 * Builds two reusable Xamarin.Forms controls: a white header grid and a fixed-size rounded bar.
 * The header has a back arrow that pops the top page of the app's main navigation stack, a title
 * label bound to the control's own Title property, and a one-unit grey divider under both columns.
 * The bar fills its background colour from the application resource dictionary.
 */
using System;
using Xamarin.Forms;

namespace Member.NativeApp.Views.Controls
{
    public class NavigationBarPanel : Grid
    {
        /// <summary>
        /// Defaults to an empty string, so the label shows no text until Title is set.
        /// </summary>
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(NavigationBarPanel), string.Empty);

        public NavigationBarPanel()
        {
            // The control is its own binding context, so the label's "Title" path below resolves
            // to this control's Title property.
            BindingContext = this;

            VerticalOptions = LayoutOptions.Center;
            BackgroundColor = Color.White;
            RowSpacing = 0;

            // A fixed 40-unit column holds the back arrow; the second, star-sized column takes the
            // remaining width for the title.
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
            ColumnDefinitions.Add(new ColumnDefinition());
            RowDefinitions.Add(new RowDefinition());
            // A one-unit second row holds only the divider.
            RowDefinitions.Add(new RowDefinition { Height = 1 });

            var backImage = new StackLayout()
            {
                WidthRequest = 25,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = 0,
                Padding = new Thickness(10, 15, 5, 5)
            };



            // The image button and the tap recognizer share this command, so both the arrow and
            // the padded area around it pop the page.
            var tapCommand = new Command(async () =>
            {
                await Application.Current.MainPage.Navigation.PopAsync();
            });

            backImage.Children.Add(
                new ImageButton
                {
                    WidthRequest = 10,
                    HeightRequest = 18,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.Transparent,
                    Source = ImageSource.FromFile("backArrow"),
                    Command = tapCommand
                });


            backImage.GestureRecognizers.Add(
                new TapGestureRecognizer
                {
                    Command = tapCommand
                });

            SetColumn(backImage, 0);
            SetRow(backImage, 0);

            // The 30-unit right margin moves the label's centre left of the middle of column 1.
            var label = new Label
            {
                HeightRequest = 50,
                FontSize = 18,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 0, 30, 0)
            };

            label.SetBinding(Label.TextProperty, "Title");

            SetColumn(label, 1);
            SetRow(label, 0);

            var divider = new BoxView
            {
                BackgroundColor = Color.FromRgb(198, 204, 210),
                HeightRequest = 1,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            SetColumn(divider, 0);
            SetRow(divider, 1);
            // Spanning both columns makes the divider run under the arrow and the title.
            SetColumnSpan(divider, 2);

            Children.Add(backImage);
            Children.Add(label);
            Children.Add(divider);
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set
            {
                // Equal values under ordinal comparison return early and raise no notification.
                if (string.Equals(Title, value, StringComparison.Ordinal))
                    return;
                SetValue(TitleProperty, value);
                OnPropertyChanged(nameof(Title));
            }
        }
    }


    public class ProgressBar : RelativeLayout
    {
        public ProgressBar()
        {
            WidthRequest = 290;
            HeightRequest = 13;
            Margin = 0;
            Padding = 0;

            // The resource lookup throws if "ProgressBarBackgroundColor" is missing from the
            // application resources.
            BoxView Box1 = new BoxView
            {
                BackgroundColor = (Color)Application.Current.Resources["ProgressBarBackgroundColor"],
                CornerRadius = 25
            };

            Children.Add(Box1, xConstraint: null);
        }
    }
}
