using SELREBEX.Foundation.Member.DataContracts.Content;
using Member.NativeApp.Constants;
using Member.NativeApp.Content;
using Member.NativeApp.Services;
using Member.NativeApp.ViewModels;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Page = Xamarin.Forms.Page;
using Application = Xamarin.Forms.Application;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using static Member.NativeApp.Constants.UserSettingsConstants;

namespace Member.NativeApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : MemberBasePage
    {
        private readonly SettingsViewModel vm;
        public SettingsPage()
        {
            InitializeComponent();
            ((Page)this).On<iOS>().SetUseSafeArea(true);
            AnalyticProvider.Current.LogScreenView("Settings");
            // XAML bindings on this page resolve against the page itself, not against the view
            // model created next.
            BindingContext = this;
            vm = new SettingsViewModel();
            // Runs asynchronously; the constructor carries on building the info block while the
            // biometric type is still being queried.
            InitializeBiometricSettings();

            // One row per external link, in the order the datasource yields them.
            IEnumerable<ExternalLinkItem> sections = ContentProvider.Current.Datasources.ExternalLinks;
            StackLayout externalLinks = new StackLayout();
            foreach (ExternalLinkItem linkItem in sections)
            {
                FlexLayout linkRow = new FlexLayout();
                linkRow.Children.Add(new Label
                {
                    Text = linkItem.Title,
                    TextColor = (Color)Application.Current.Resources["LinkColor"],
                    FontSize = 16,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start,
                    Margin = new Thickness(0, 5, 0, 0),
                });
                linkRow.Children.Add(new ImageButton
                {
                    BackgroundColor = Color.Transparent,
                    Source = ImageSource.FromFile("externalLinkIcon"),
                    HeightRequest = 12,
                    WidthRequest = 12,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(4, 9, 0, 0),
                    Command = new Command(() =>
                    {
                        // The icon button and the row-wide tap both open the same URL in the
                        // system handler.
                        Launcher.OpenAsync(new Uri(linkItem.URL));
                    })
                });
                linkRow.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(() =>
                    {
                        Launcher.OpenAsync(new Uri(linkItem.URL));
                    })
                });
                externalLinks.Children.Add(linkRow);
            }

            FlexLayout versionRow = new FlexLayout();
            versionRow.Children.Add(new Label
            {
                Text = ContentProvider.Current.Dictionaries["moreInfoPage.versionLabel"],
                FontSize = 16,
                FontFamily = StyleConstants.DefaultFontFamily("SemiBold")
            });
            // iOS reads the build string and other platforms read the version string; both are
            // expected to be dot-separated with a final ddMMyy segment.
            string[] appBuildDetails = Device.RuntimePlatform == "iOS" ? AppInfo.BuildString.Split('.') : AppInfo.VersionString.Split('.');
            // Drops the last segment, so "1.4.2.ddMMyy" displays as "1.4.2".
            string version = string.Join(".", appBuildDetails.Take(appBuildDetails.Count() - 1));
            string releaseString = "20" + appBuildDetails.Last().Substring(appBuildDetails.Last().Length - 2);
            // Parses that final segment: characters 0-1 give the day, 2-3 the month, and the last
            // two are prefixed with "20" for the year.
            DateTime releaseDate = new DateTime(int.Parse(releaseString), int.Parse(appBuildDetails.Last().Substring(2, 2)), int.Parse(appBuildDetails.Last().Substring(0, 2)));
            versionRow.Children.Add(new Label
            {
                Text = version,
                FontSize = 16
            });

            FlexLayout releaseRow = new FlexLayout();
            releaseRow.Children.Add(new Label { Text = ContentProvider.Current.Dictionaries["moreInfoPage.releaseDateLabel"], FontSize = 16, FontFamily = StyleConstants.DefaultFontFamily("SemiBold") });
            // The en-US culture keeps the month abbreviation English whatever the device locale,
            // and it is then uppercased.
            releaseRow.Children.Add(new Label { Text = releaseDate.ToString("MMM dd, yyyy", new CultureInfo("en-US")).ToUpper(), FontSize = 16 });

            Label corporationInfoLabel = new Label
            {
                Text = ContentProvider.Current.Dictionaries["moreInfoPage.corporationInfoText"] + " " + DateTime.Now.Year.ToString(),
                FontSize = 16
            };
            InfoBlock.Children.Add(externalLinks);
            InfoBlock.Children.Add(versionRow);
            InfoBlock.Children.Add(releaseRow);
            InfoBlock.Children.Add(corporationInfoLabel);
        }

        public async void TouchIDToggleHandler(object sender, EventArgs e)
        {
            Switch switchView = sender as Switch;
            if ((object)switchView != null)
            {
                AnalyticProvider.Current.LogEvent("touch_id_enabled",
                            "value", switchView.IsToggled.ToString().ToLower());
                // Stores the switch state under the shared settings key so it is restored the next
                // time the page opens.
                Preferences.Set(IsTouchIDEnabled, switchView.IsToggled);
            }
        }

        public async void FaceIDToggleHandler(object sender, EventArgs e)
        {
            Switch switchView = sender as Switch;
            if ((object)switchView != null)
            {
                Dictionary<string, string> faceIdValue = new Dictionary<string, string>();
                // Turning Face ID on also sends totalFaceIDSetUps as "1"; turning it off sends
                // only the value.
                if (switchView.IsToggled)
                {
                    faceIdValue.Add("value", switchView.IsToggled.ToString().ToLower());
                    faceIdValue.Add("totalFaceIDSetUps", "1");
                    AnalyticProvider.Current.LogEvent("face_id_enabled", faceIdValue);
                }
                else
                {
                    faceIdValue.Add("value", switchView.IsToggled.ToString().ToLower());
                    AnalyticProvider.Current.LogEvent("face_id_enabled", faceIdValue);
                }
                Preferences.Set(IsFaceIDEnabled, switchView.IsToggled);
            }
        }

        public async void CloseButtonHandler(object sender, EventArgs e)
        {
            // Pops the top page from the main page's navigation stack.
            await global::Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();       
        }

        private async void InitializeBiometricSettings()
        {
            var biometricType = await CrossFingerprint.Current.GetAuthenticationTypeAsync();
            // Clears the stored flag for any biometric type the device doesn't offer, so a saved
            // true for that type can't stay set; with None both flags are cleared.
            if (biometricType == AuthenticationType.Fingerprint)
                Preferences.Set(IsFaceIDEnabled, false);             
            if (biometricType == AuthenticationType.Face)
                Preferences.Set(IsTouchIDEnabled, false);      
            if (biometricType == AuthenticationType.None)
            {
                Preferences.Set(IsTouchIDEnabled, false);      
                Preferences.Set(IsFaceIDEnabled, false);
            }

            // Initial states are assigned before the handlers are attached, so loading them
            // neither logs an analytics event nor rewrites the preference.
            TouchID.IsToggled = Preferences.Get(IsTouchIDEnabled, false);
            TouchID.Toggled += TouchIDToggleHandler;
            // Only the row that matches the device's biometric type is shown; with None both rows
            // stay hidden.
            TouchIDRow.IsVisible = biometricType == AuthenticationType.Fingerprint;

            FaceID.IsToggled = Preferences.Get(IsFaceIDEnabled, false);
            FaceID.Toggled += FaceIDToggleHandler;
            FaceIDRow.IsVisible = biometricType == AuthenticationType.Face;
        }
    }
}
