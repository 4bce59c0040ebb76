/*
 * Builds, in code, a screen with a Face ID icon, platform-specific text taken from the content
 * dictionaries, and two buttons that push either the home page or the home page and then the
 * settings page. The layout is assigned to Content last, replacing whatever InitializeComponent
 * set up. The back button is swallowed, so the user leaves only through a button.
 */
using Member.NativeApp.Content;
using Member.NativeApp.Views.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Member.NativeApp.Services;

namespace Member.NativeApp.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SetupFaceIDPage : MemberBasePage
	{
		public SetupFaceIDPage()
		{
			InitializeComponent();
            On<iOS>().SetUseSafeArea(true);
			AnalyticProvider.Current.LogEvent("SetupFaceID");

			var layout = new StackLayout
			{
				Spacing = 23,
				Padding = 32
			};

			var image = new Image
			{
				Source = "faceIDIcon",
				WidthRequest = 74,
				HeightRequest = 74,
				Margin = new Thickness(0, 120, 0, 25)
			};

			var text = new FormattedString();
			var labelMsg = ContentProvider.Current.Dictionaries;

			// Without dictionaries, the constructor shows an unawaited alert and returns before
			// Content is assigned, so no buttons are added.
			if (labelMsg == null)
			{
				DisplayAlert("Error", "No Content Provider", "OK");
				return;
			}

			// Only Android and iOS add spans; on any other platform the label gets an empty
			// formatted string. The title span is size 21, and blank lines separate the three
			// parts.
			switch (Device.RuntimePlatform)
			{
				case Device.Android:
					text.Spans.Add(new Span { Text = labelMsg[$"setupFaceIDPage.androidTitle"] + "\n\n", FontSize = 21 });
					text.Spans.Add(new Span { Text = labelMsg[$"setupFaceIDPage.androidSubtitleLine1"] + "\n\n" });
					text.Spans.Add(new Span { Text = labelMsg[$"setupFaceIDPage.androidSubtitleLine2"] });
					break;
				case Device.iOS:
					text.Spans.Add(new Span { Text = labelMsg[$"setupFaceIDPage.iOSTitle"] + "\n\n", FontSize = 21 });
					text.Spans.Add(new Span { Text = labelMsg[$"setupFaceIDPage.iOSSubtitleLine1"] + "\n\n" });
					text.Spans.Add(new Span { Text = labelMsg[$"setupFaceIDPage.iOSSubtitleLine2"] });
					break;
			}

			var label = new Label
			{
				FontSize = 16,
				FormattedText = text,
				HorizontalTextAlignment = TextAlignment.Center,
				WidthRequest = 310
			};

			var enableButton = new CustomButton
			{
				Text = $"{labelMsg[$"setupFaceIDPage.enableButtonText"]}",
				WidthRequest = 310,
				HeightRequest = 40,
				FontSize = 16,
				Command = new Command(async () =>
				{
					// Settings is pushed on top of home, so going back from settings lands on the
					// home page rather than on this one.
					await Navigation.PushAsync(new HomePage());
					await Navigation.PushAsync(new SettingsPage());
				})
			};

			var notNowButton = new CustomButton
			{
				BackgroundColor = Color.Transparent,
				BorderColor = Color.Transparent,
				Text = $"{labelMsg[$"setupFaceIDPage.notNowButtonText"]}",
				HorizontalOptions = LayoutOptions.Center,
				FontSize = 16,
				Command = new Command(async () =>
				{
					await Navigation.PushAsync(new HomePage());
				})
			};

			layout.Children.Add(image);
			layout.Children.Add(label);
			layout.Children.Add(enableButton);
			layout.Children.Add(notNowButton);

			Content = layout;
		}

        /// <summary>
        /// Returning true consumes the hardware back press, so this page cannot be left by going
        /// back.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
	}
}
