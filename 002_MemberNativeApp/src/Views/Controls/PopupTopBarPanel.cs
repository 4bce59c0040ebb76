/*
 * Builds a white vertical bar with a 25x25 close button aligned right above a 24-point title label
 * bound to "Title". The main page is captured at construction, but the navigation stack to pop is
 * chosen when the button is tapped.
 */
using Xamarin.Forms;

namespace Member.NativeApp.Views.Controls
{
    public class PopupTopBarPanel : StackLayout
    {
        public PopupTopBarPanel()
        {
            BackgroundColor = Color.White;
            Padding = new Thickness(10);
            Spacing = 0;
            Margin = 0;
            
            var currentPage = Application.Current.MainPage;
            var closeButton = new ImageButton
            {
                Source = ImageSource.FromFile("close"),
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.End,
                WidthRequest = 25,
                HeightRequest = 25,
                Margin = new Thickness(10, 0, 10, 10),
                Command = new Command(() =>
                {
                    // An empty modal stack means the popup was pushed normally, so the navigation
                    // stack is popped with animation; otherwise the top modal page is removed.
                    if (currentPage.Navigation.ModalStack.Count == 0)
                    {
                        currentPage.Navigation.PopAsync();
                    }
                    else
                    {
                        currentPage.Navigation.PopModalAsync();
                    }
                })
            };

            var titleLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalTextAlignment = TextAlignment.Start,
                Margin = new Thickness(12, 0, 0, 0),
                FontSize = 24
        };
            // The "Title" path resolves against the binding context this panel inherits, since
            // none is set here.
            titleLabel.SetBinding(Label.TextProperty, "Title");

            Children.Add(closeButton);
            Children.Add(titleLabel);
        }
    }
}
