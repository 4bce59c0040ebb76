using System.Linq;
using Xamarin.Forms;

namespace Member.NativeApp.Views.Controls
{
    /// <summary>
    /// The header of the pre-login pages (forgot username or password, MFA, update credentials):
    /// a back arrow and the logo, over a 1-unit divider. The back arrow does what the hardware back
    /// button does on the page that holds the bar: the page's own back handling first, otherwise
    /// the page is popped.
    /// </summary>
    public class ForgotUsernamePasswordNavBar : Grid
    {
        public const string BackIconSource = "backArrow";

        public ForgotUsernamePasswordNavBar()
        {
            BackgroundColor = Color.White;
            RowSpacing = 0;
            ColumnSpacing = 0;
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            RowDefinitions.Add(new RowDefinition { Height = new GridLength(56) });
            RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

            var backButton = new ImageButton
            {
                Source = BackIconSource,
                BackgroundColor = Color.Transparent,
                WidthRequest = 10,
                HeightRequest = 18,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Command = new Command(GoBack)
            };
            SetColumn(backButton, 0);
            Children.Add(backButton);

            var logo = new Image
            {
                Source = "toolbar_logo",
                WidthRequest = 64,
                HeightRequest = 32,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            SetColumn(logo, 1);
            Children.Add(logo);

            var divider = new BoxView
            {
                Color = ControlResources.Get("SeparatorColor", Separator.DefaultColor),
                HeightRequest = 1,
                VerticalOptions = LayoutOptions.End
            };
            SetRow(divider, 1);
            SetColumnSpan(divider, 3);
            Children.Add(divider);
        }

        /// <summary>Goes back from the page that holds the bar, as the hardware back button would.</summary>
        public void GoBack()
        {
            Page page = null;
            for (Element element = Parent; element != null && page == null; element = element.Parent)
            {
                page = element as Page;
            }

            if (page == null || page.SendBackButtonPressed())
            {
                return;
            }

            if (page.Navigation.ModalStack.LastOrDefault() == page)
            {
                page.Navigation.PopModalAsync();
            }
            else if (page.Navigation.NavigationStack.Count > 1)
            {
                page.Navigation.PopAsync();
            }
        }
    }
}
