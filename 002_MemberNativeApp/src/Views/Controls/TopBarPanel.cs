/*
 * Builds the white header row used at the top of pages: a grid of three columns (60, star, 60) and
 * two rows (56 for the bar, 1 for the divider), with the logo, the title label and the menu button
 * each in its own column. The Title bindable property reaches the label only through its change
 * callback, not through a binding. The menu button's command calls ShowMenu, which searches upward
 * through Parent for the enclosing MenuContainerPage. So the bar must already be inside that
 * page's element tree when it is tapped.
 */
using SlideOverKit;
using Xamarin.Forms;

namespace Member.NativeApp.Views.Controls
{
    /// <summary>
    /// The top bar of the pages with the slide-out menu (Home, Benefits, Claims, ID Card, Find
    /// Care): the logo on the left, the Title in the middle and a menu button on the right that
    /// shows the page's slide menu. A 1-unit divider runs under it.
    /// </summary>
    public class TopBarPanel : Grid
    {
        public const string MenuIconSource = "menu";

        /// <summary>
        /// titleLabel has no binding to Title; this callback copies each new value into it, so the
        /// label only follows values that differ from the previous one.
        /// </summary>
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(TopBarPanel), string.Empty,
                propertyChanged: (b, o, n) => ((TopBarPanel)b).titleLabel.Text = (string)n);

        readonly Label titleLabel;

        public TopBarPanel() : this(null)
        {
        }

        public TopBarPanel(string title)
        {
            BackgroundColor = Color.White;
            RowSpacing = 0;
            ColumnSpacing = 0;
            // Equal 60-unit side columns keep the star column, and with it the centred title, in
            // the middle of the bar whatever the page width.
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60) });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60) });
            // Row 0 holds the logo, title and button at 56 units; row 1 is reserved for the 1-unit
            // divider spanning all three columns.
            RowDefinitions.Add(new RowDefinition { Height = new GridLength(56) });
            RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

            var logo = new Image
            {
                Source = "toolbar_logo",
                WidthRequest = 40,
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            SetColumn(logo, 0);
            Children.Add(logo);

            titleLabel = new Label
            {
                FontSize = 18,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = ControlResources.Get("DefaultTextColor", Color.FromHex("#3A3A3A"))
            };
            SetColumn(titleLabel, 1);
            Children.Add(titleLabel);

            var menuButton = new ImageButton
            {
                Source = MenuIconSource,
                BackgroundColor = Color.Transparent,
                WidthRequest = 24,
                HeightRequest = 24,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Command = new Command(ShowMenu)
            };
            SetColumn(menuButton, 2);
            Children.Add(menuButton);

            var divider = new BoxView
            {
                Color = ControlResources.Get("SeparatorColor", Separator.DefaultColor),
                HeightRequest = 1,
                VerticalOptions = LayoutOptions.End
            };
            SetRow(divider, 1);
            SetColumnSpan(divider, 3);
            Children.Add(divider);

            // A null title keeps the empty default; assigning null would count as a change and
            // pass null to the label.
            if (title != null)
            {
                Title = title;
            }
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        /// <summary>Shows the slide menu of the page that holds this bar, if it has one.</summary>
        public void ShowMenu()
        {
            // The search starts at Parent, so a bar not yet added to a page, or outside any
            // MenuContainerPage, does nothing; the nearest such ancestor is used.
            for (Element element = Parent; element != null; element = element.Parent)
            {
                if (element is MenuContainerPage page)
                {
                    page.ShowMenu();
                    return;
                }
            }
        }
    }
}
