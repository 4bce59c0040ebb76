/*
 * Builds a link-style control from a text label and an 18×18 icon, both placed in
 * FindProviderButtonLayout and positioned relative to ExtButton. The label text and target URL
 * both come from the content dictionary. One shared tap recognizer sends taps on either element to
 * Button_Clicked, which logs analytics and opens the URL.
 */
using Member.NativeApp.Constants;
using Member.NativeApp.Content;
using Member.NativeApp.Helpers;
using Member.NativeApp.Services;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FindProviderView : ContentView
    {
        public FindProviderView()
        {
            InitializeComponent();
            // This must follow InitializeComponent, because the method uses the XAML-named
            // FindProviderButtonLayout and ExtButton, which are only assigned there.
            RenderExternalLinkButton();
        }

        private void RenderExternalLinkButton()
        {
            var buttonTextLabel = new Label()
            {
                Text = ContentProvider.Current.Dictionaries["findAProvider.findProvidersView.buttonName"],
                TextColor = (Color)Application.Current.Resources["LinkColor"],
                FontFamily = Constants.StyleConstants.DefaultFontFamily("SemiBold")
            };

            var externalLinkIcon = new Image
            {
                Source = "externalLinkIcon",
                WidthRequest = 18,
                HeightRequest = 18
            };
            // A single recognizer is attached to both views, so tapping the text or the icon has
            // the same effect.
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += Button_Clicked;
            buttonTextLabel.GestureRecognizers.Add(tapGestureRecognizer);
            externalLinkIcon.GestureRecognizers.Add(tapGestureRecognizer);

            // X centres the label on ExtButton, then shifts it 18 left; e.g. button X 0 and width
            // 200 with a label width of 100 gives 100 - 50 - 18 = 32. Y is the button's Y plus
            // half the label height.
            FindProviderButtonLayout.Children.Add(buttonTextLabel, Constraint.RelativeToView(ExtButton,
                (parent, sibling) => sibling.X + sibling.Width / 2 - StyleHelper.GetActualRelativeWidth(parent, buttonTextLabel) / 2 -18),                
                Constraint.RelativeToView(ExtButton,
                (parent, sibling) => sibling.Y + StyleHelper.GetActualRelativeHeight(parent, buttonTextLabel) / 2));
            // The icon sits 5 units right of the label's measured width, on the label's top edge.
            FindProviderButtonLayout.Children.Add(externalLinkIcon, Constraint.RelativeToView(buttonTextLabel,
                (parent, sibling) => sibling.X + StyleHelper.GetActualRelativeWidth(FindProviderButtonLayout, buttonTextLabel ) + 5), Constraint.RelativeToView(buttonTextLabel,
                (parent, sibling) => sibling.Y));
            
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            // This event is logged before the try block, so it is recorded even if building the
            // URL throws.
            AnalyticProvider.Current.LogEvent("launch_external_finddoc");
            try
            {
                // A malformed dictionary string makes the Uri constructor throw, which skips the
                // logging below and goes to the catch.
                Launcher.OpenAsync(new Uri(ContentProvider.Current.Dictionaries["findAProvider.findProvidersView.buttonURL"]));

                var analytic = new Dictionary<string, string>();
                analytic.Add("totalFindDoc","1");
                analytic.Add("totalExitLinks","1");
                AnalyticProvider.Current.LogEvent("find_providers", analytic);
                
            }
            catch (Exception ex)
            {
                ErrorHandlerService.ShowExceptionStackTrace(ex);
            }
        }
    }
}
