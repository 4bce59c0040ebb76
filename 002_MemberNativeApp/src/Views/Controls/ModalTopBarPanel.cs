/*
 * Builds a white two-row grid used as a top bar: a close or back image button in a fixed 35-unit
 * left column, a title label in the remaining column, and a 1-unit grey divider across both
 * columns in the bottom row. The parameterless and single-argument constructors chain down to the
 * full one, defaulting to the "close" icon at 25x25 and the regular navigation stack. Tapping the
 * button pops a page from the application's main page, from either its modal stack or its
 * navigation stack as chosen at construction.
 */
using Xamarin.Forms;

namespace Member.NativeApp.Views.Controls
{
    public class ModalTopBarPanel : Grid
    {
        public ModalTopBarPanel()
            : this(false)
        {
        }

        public ModalTopBarPanel(bool useModalNavigationStack)
            : this(useModalNavigationStack, "close", 25, 25)
        {
        }

        public ModalTopBarPanel(bool useModalNavigationStack, string closeIconSource, int iconWidth, int iconHeight)
        {
            BackgroundColor = Color.White;
            RowSpacing = 0;
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35) });
            ColumnDefinitions.Add(new ColumnDefinition());
            RowDefinitions.Add(new RowDefinition());
            RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

            // The main page is read once here, so the command navigates through whichever page was
            // current when the panel was built.
            var currentPage = Application.Current.MainPage;
            // Margin depends on the icon: "backArrow" gets 20 on the left and 15 above and below,
            // any other icon only 10 on the left.
            var closeButton = new ImageButton
            {
                Source = ImageSource.FromFile(closeIconSource),
                BackgroundColor = Color.Transparent,
                WidthRequest = iconWidth,
                HeightRequest = iconHeight,
                Margin = closeIconSource == "backArrow" ? new Thickness(20, 15, 0, 15) : new Thickness(10, 0, 0, 0),
                Command = new Command(() =>
                {
                    // The flag is fixed at construction; the non-modal branch pops without
                    // animation, and neither returned task is awaited.
                    if (useModalNavigationStack)
                    {
                        currentPage.Navigation.PopModalAsync();
                    }
                    else
                    {
                        currentPage.Navigation.PopAsync(false);
                    }
                })
            };

            SetColumn(closeButton, 0);
            SetRow(closeButton, 0);
            // The right margin of 35 matches the width of the button column, so the centred title
            // sits in the middle of the whole bar rather than of column 1.
            var titleLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 50,
                FontSize = 18,
                Margin = new Thickness(0, 0, 35, 0),
                VerticalTextAlignment = TextAlignment.Center
            };

            // No BindingContext is set on the panel, so "Title" resolves against whatever context
            // it inherits from its parent.
            titleLabel.SetBinding(Label.TextProperty, "Title");
            SetColumn(titleLabel, 1);
            SetRow(titleLabel, 0);
            var borderBoxView = new BoxView
            {
                BackgroundColor = Color.FromRgb(198, 204, 210),
                HeightRequest = 1,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // The divider spans both columns in the 1-unit bottom row, giving a full-width line
            // under the button and title.
            SetColumn(borderBoxView, 0);
            SetRow(borderBoxView, 1);
            SetColumnSpan(borderBoxView, 2);
            Children.Add(closeButton);
            Children.Add(titleLabel);
            Children.Add(borderBoxView);
        }
    }
}
