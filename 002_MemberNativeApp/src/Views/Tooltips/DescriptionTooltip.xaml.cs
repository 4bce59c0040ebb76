/*
 * Shows a modal page with a description, an optional title and close-button text. Both
 * constructors lead into Init, which must call InitializeComponent before it sets
 * DescriptionLabel, CloseButton and the title. A plain-string description is first wrapped in a
 * FormattedString. The close handler removes the top page from the modal stack.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Tooltips
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DescriptionTooltip : ContentPage
    {
        public DescriptionTooltip(string description, string title = null, string closeButtonText = "CLOSE")
        {
            // This wraps plain text in a single unstyled span, so both constructors can share the
            // FormattedString path in Init.
            var formattedDescription = new FormattedString();
            formattedDescription.Spans.Add(new Span
            {
                Text = description
            });

            Init(formattedDescription, title, closeButtonText);
        }

        public DescriptionTooltip(FormattedString formattedDescription, string title = null, string closeButtonText = "CLOSE")
        {
            Init(formattedDescription, title, closeButtonText);
        }

        public async void CloseButtonHandler(object sender, System.EventArgs e)
        {
            // This pops whatever modal page is on top, so the page must have been pushed with
            // PushModalAsync to be the page that is removed.
            await Navigation.PopModalAsync();
        }

        private void Init(FormattedString formattedDescription, string title = null, string closeButtonText = "CLOSE")
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);
            DescriptionLabel.FormattedText = formattedDescription;
            // A null title becomes an empty string rather than staying null.
            Title = title ?? string.Empty;
            CloseButton.Text = closeButtonText;
            BindingContext = this;
        }
    }
}
