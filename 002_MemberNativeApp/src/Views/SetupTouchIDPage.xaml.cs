/*
 * Builds, in code, a screen with a Touch ID image, platform-specific text taken from the content
 * dictionaries, and two buttons that push either the home page or the home page and then the
 * settings page. The layout is assigned to Content last, replacing whatever InitializeComponent
 * set up. Each button's navigation is wrapped so that exceptions go to ErrorHandlerService. The
 * back button is swallowed, so the user leaves only through a button.
 */
using Member.NativeApp.Content;
using Member.NativeApp.Views.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Member.NativeApp.Services;
using System;

namespace Member.NativeApp.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SetupTouchIDPage : MemberBasePage
	{
		public SetupTouchIDPage()
		{
			InitializeComponent();
            On<iOS>().SetUseSafeArea(true);

			var layout = new StackLayout
			{
				Spacing = 23,
				Padding = 32
			};

			var image = new Image
			{
				Source = "touchIdImage",
				WidthRequest = 71,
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
			// formatted string. Each platform reads its own title key and two subtitle keys, with
			// the title at size 21.
			switch (Device.RuntimePlatform)
			{
				case Device.Android:
					text.Spans.Add(new Span { Text = labelMsg[$"setupTouchIDPage.androidTitle"] + "\n\n", FontSize = 21 });
					text.Spans.Add(new Span { Text = labelMsg[$"setupTouchIDPage.androidSubtitleLine1"] + "\n\n" });
					text.Spans.Add(new Span { Text = labelMsg[$"setupTouchIDPage.androidSubtitleLine2"] });
					break;
				case Device.iOS:
					text.Spans.Add(new Span { Text = labelMsg[$"setupTouchIDPage.iOSTitle"] + "\n\n", FontSize = 21 });
					text.Spans.Add(new Span { Text = labelMsg[$"setupTouchIDPage.iOSSubtitleLine1"] + "\n\n" });
					text.Spans.Add(new Span { Text = labelMsg[$"setupTouchIDPage.iOSSubtitleLine2"] });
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
				Text = $"{labelMsg[$"setupTouchIDPage.enableButtonText"]}",
				WidthRequest = 310,
				HeightRequest = 40,
				FontSize = 16,
				Command = new Command(async () =>
				{
                    // Both pushes share one try block, so if the home push throws, settings is
                    // never pushed and the exception is handed to the error handler.
                    try
                    {
                        await Navigation.PushAsync(new HomePage());
						await Navigation.PushAsync(new SettingsPage());
					}
                    catch (Exception err)
                    {
                        ErrorHandlerService.ShowExceptionStackTrace(err);
					}
				})
			};

			var notNowButton = new CustomButton
			{
				BackgroundColor = Color.Transparent,
				BorderColor = Color.Transparent,
				Text = $"{labelMsg[$"setupTouchIDPage.notNowButtonText"]}",
				HorizontalOptions = LayoutOptions.Center,
				FontSize = 16,
				Command = new Command(async () =>
				{
                    try
                    {
						// A failed push is passed to ErrorHandlerService instead of escaping the
						// async command.
						await Navigation.PushAsync(new HomePage());
                    }
                    catch (Exception err)
                    {
                        ErrorHandlerService.ShowExceptionStackTrace(err);
					}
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
