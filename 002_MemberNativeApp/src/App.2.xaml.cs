using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading.Tasks;
using Akavache;
using SELREBEX.Foundation.Member.DataContracts;
using LabelHtml.Forms.Plugin.Abstractions;
using Member.NativeApp.Api;
using Member.NativeApp.Authentication;
using Member.NativeApp.Constants;
using Member.NativeApp.Content;
using Member.NativeApp.Content.Model;
using Member.NativeApp.Helpers;
using Member.NativeApp.Helpers.Interfaces;
using Member.NativeApp.Models.ApplicationSettings;
using Member.NativeApp.NavigationService;
using Member.NativeApp.RestClient.CommunicationLogic;
using Member.NativeApp.Views.Controls;
using Member.NativeApp.ZipCode;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace Member.NativeApp
{
    public partial class App : Application
    {
        private ITokenObserver _tokenObserver;

        public App()
        {
            InitializeComponent();
        }

        /// <summary>
        /// async void is required by the override, so exceptions after the first await are not
        /// returned to a caller and reach the handlers wired in TrackUncaughtExceptions.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "AsyncConverter.AsyncVoidMethod")]
        protected override async void OnStart()
        {
            InitializeAppCenter();
            AppCenter.LogLevel = LogLevel.Verbose;
            // Akavache's BlobCache must be initialized before anything reads or writes the cache,
            // so this runs ahead of settings loading and service resolution.
            await InitializeAkavacheToStorage();
            TrackUncaughtExceptions();
            // If shared settings or environment variables come back null, this returns early and
            // none of the settings below are saved; startup still continues.
            await UpdateApiSettings();
            await LoadServices();
            // Subscribing only after settings are saved means cache update handlers see the saved
            // configuration.
            FreshIOC.Container.Resolve<ICacheUserInformation>().SubscribeToCacheUpdate();
            await FreshIOC.Container.Resolve<IIdentityService>().CheckForPendingMigrationAsync();

            // Signed-in users go straight to home; otherwise the app stays on whatever page
            // InitializeComponent or the platform set up.
            if (FreshIOC.Container.Resolve<IMemberService>().IsAuthenticated)
            {
                await MainView.NavigateToHomeAsync();
            }
            else
            {
                FreshIOC.Container.Resolve<ILogger>().LogMessage("User Not Authenticated");
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "AsyncConverter.AsyncVoidMethod")]
        protected override async void OnResume()
        {
            // Work only happens when a token observer is set; after one pass it is disposed and
            // cleared, so later resumes do nothing until it is set again.
            if (_tokenObserver != null)
            {
                var memberService = FreshIOC.Container.Resolve<IMemberService>();
                var identityService = FreshIOC.Container.Resolve<IIdentityService>();

                if (memberService.IsAuthenticated)
                {
                    await memberService.RefreshMemberTokenAsync();
                }
                else
                {
                    await identityService.SendUserUnauthorized();
                }

                _tokenObserver.Dispose();
                _tokenObserver = null;
            }
        }

        /// <summary>
        /// Styles below read colours through resources["..."], so every colour key must be added
        /// before the style that uses it or the indexer throws.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            var assembly = typeof(App).GetTypeInfo().Assembly;

            var colorsDictionary = new ResourceDictionary();
            colorsDictionary.SetAndLoadSource(
                new Uri("/Styles/Colors.xaml;assembly=Member.NativeApp", UriKind.RelativeOrAbsolute),
                "Styles/Colors.xaml",
                assembly,
                null);
            resources.MergedDictionaries.Add(colorsDictionary);

            var convertersDictionary = new ResourceDictionary();
            convertersDictionary.SetAndLoadSource(
                new Uri("/Styles/Converters.xaml;assembly=Member.NativeApp", UriKind.RelativeOrAbsolute),
                "Styles/Converters.xaml",
                assembly,
                null);
            resources.MergedDictionaries.Add(convertersDictionary);

            resources.Add("ExpandableListFooterColor", Color.FromHex("#187CAC"));
            resources.Add("BasicBackgroundColor", Color.FromHex("#EFF1F5"));
            resources.Add("ErrorColor", Color.FromHex("#B01919"));
            resources.Add("DefaultEntryBorderColor", Color.FromHex("#C6CCD2"));
            resources.Add("SeparatorColor", Color.FromHex("#C6CCD2"));
            resources.Add("DisabledColor", Color.FromHex("#C6CCD2"));
            resources.Add("DefaultIconFillColor", Color.FromHex("#6B737B"));
            resources.Add("ColorAccent", Color.FromHex("#6B737B"));
            resources.Add("SelectedIconFillColor", Color.FromHex("#1B80B1"));
            resources.Add("LinkColor", Color.FromHex("#1B80B1"));
            resources.Add("TintColor", Color.FromHex("#1B80B1"));
            resources.Add("ButtonBorderColor", Color.FromHex("#1B80B1"));
            resources.Add("ButtonTextColor", Color.FromHex("#1B80B1"));
            resources.Add("DefaultTextColor", Color.FromHex("#3A3A3A"));
            resources.Add("YellowStatusColor", Color.FromHex("#EECA03"));
            resources.Add("GreenStatusColor", Color.FromHex("#04844B"));
            resources.Add("PaidStatusColor", Color.FromHex("#17A158"));
            resources.Add("RedStatusColor", Color.FromHex("#B01919"));
            resources.Add("OrangeStatusColor", Color.Orange);
            resources.Add("VioletLabelColor", Color.FromHex("#671F69"));
            resources.Add("SectionHeaderColor", Color.FromHex("#0EB085"));
            resources.Add("ActivityLoaderColor", Color.FromHex("#0EB085"));
            resources.Add("ProgressBarBackgroundColor", Color.FromHex("#E2E5E8"));
            resources.Add("ProgressBarFillColor", Color.FromHex("#EE7C03"));
            resources.Add("CopayFirstProgressBarFillColor", Color.FromHex("#671F69"));
            resources.Add("DescriptionTextColor", Color.FromHex("#E2E5E8"));
            resources.Add("SwitchOnColor", Color.FromHex("#5E2766"));
            resources.Add("OverdueColor", Color.FromHex("#AF1818"));
            resources.Add("GrayBackgroundColor", Color.FromHex("#EFF2F5"));
            resources.Add("DefaultButtonTextColor", Color.FromHex("#1B7CAC"));
            resources.Add("HipaaBackgroundColor", Color.FromHex("#DBE7EE"));
            resources.Add("NoteLabelGreyColor", Color.FromHex("#80868C"));
            resources.Add("LightBlueInfoColor", Color.FromHex("#DAE6EE"));
            resources.Add("InactiveProgressItemColor", Color.FromHex("#BCBBC1"));
            resources.Add("ActiveProgressItemColor", Color.FromHex("#0CB185"));
            resources.Add("RedNotificationColor", Color.FromHex("#FFE5E5"));
            resources.Add("YellowNotificationColor", Color.FromHex("#FCF6D6"));
            resources.Add("BlueNotificationColor", Color.FromHex("#E8F2F7"));

            var regularFont = PlatformFontFamily("SourceSansPro-Regular");
            var semiBoldFont = PlatformFontFamily("SourceSansPro-SemiBold");
            var italicFont = PlatformFontFamily("SourceSansPro-Italic");

            resources.Add(new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontFamilyProperty, Value = regularFont },
                    new Setter { Property = Label.TextColorProperty, Value = resources["DefaultTextColor"] }
                }
            });

            resources.Add(new Style(typeof(HtmlLabel))
            {
                Setters =
                {
                    new Setter { Property = Label.FontFamilyProperty, Value = regularFont },
                    new Setter { Property = Label.TextColorProperty, Value = resources["DefaultTextColor"] }
                }
            });

            resources.Add(new Style(typeof(Entry))
            {
                Setters =
                {
                    new Setter { Property = Entry.PlaceholderColorProperty, Value = resources["ColorAccent"] }
                }
            });

            resources.Add(new Style(typeof(CustomButton))
            {
                Setters =
                {
                    new Setter { Property = Button.TextColorProperty, Value = resources["ButtonTextColor"] },
                    new Setter { Property = Button.FontSizeProperty, Value = 14d },
                    new Setter { Property = Button.BorderColorProperty, Value = resources["ButtonBorderColor"] },
                    new Setter { Property = Button.CornerRadiusProperty, Value = 20 },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White },
                    new Setter { Property = Button.BorderWidthProperty, Value = 1d },
                    new Setter { Property = Button.FontFamilyProperty, Value = semiBoldFont }
                }
            });

            resources.Add(new Style(typeof(ActivityIndicator))
            {
                Setters =
                {
                    new Setter { Property = ActivityIndicator.ColorProperty, Value = resources["ActivityLoaderColor"] }
                }
            });

            resources.Add("NavigationTitle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Micro, typeof(Label)) },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent }
                }
            });

            resources.Add("HeaderLabel", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = 24d },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = Label.FontFamilyProperty, Value = semiBoldFont }
                }
            });

            resources.Add("HeaderCarouselLabel", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = 24d },
                    new Setter { Property = Label.TextColorProperty, Value = Color.Black },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.StartAndExpand },
                    new Setter { Property = Label.FontFamilyProperty, Value = regularFont }
                }
            });

            resources.Add("SemiBoldLabel", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontFamilyProperty, Value = semiBoldFont }
                }
            });

            resources.Add("NavBarIcon", new Style(typeof(IconView))
            {
                Setters =
                {
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = 28d },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 28d },
                    new Setter { Property = IconView.ForegroundProperty, Value = resources["DefaultIconFillColor"] }
                }
            });

            resources.Add("EntryStyle", new Style(typeof(CustomEntry))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = 310d },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 44d },
                    new Setter { Property = Entry.FontSizeProperty, Value = 16d }
                }
            });

            resources.Add(new Style(typeof(CustomEntry))
            {
                Setters =
                {
                    new Setter { Property = Entry.FontFamilyProperty, Value = regularFont }
                }
            });

            resources.Add(new Style(typeof(BorderedDatePicker))
            {
                Setters =
                {
                    new Setter { Property = DatePicker.FontFamilyProperty, Value = regularFont }
                }
            });

            resources.Add(new Style(typeof(BorderedEditor))
            {
                Setters =
                {
                    new Setter { Property = Editor.FontFamilyProperty, Value = regularFont }
                }
            });

            resources.Add("ValidationErrorLabel", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontFamilyProperty, Value = semiBoldFont },
                    new Setter { Property = Label.TextColorProperty, Value = resources["ErrorColor"] },
                    new Setter { Property = Label.FontSizeProperty, Value = 14d }
                }
            });

            resources.Add("AlertMessagesLabel", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontFamilyProperty, Value = semiBoldFont },
                    new Setter { Property = Label.TextColorProperty, Value = resources["DefaultTextColor"] },
                    new Setter { Property = Label.FontSizeProperty, Value = 14d }
                }
            });

            resources.Add("NotificationMessage", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontFamilyProperty, Value = semiBoldFont },
                    new Setter { Property = Label.TextColorProperty, Value = resources["DefaultTextColor"] },
                    new Setter { Property = Label.FontSizeProperty, Value = 16d }
                }
            });

            resources.Add("MaxLengthCounter", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontFamilyProperty, Value = italicFont },
                    new Setter { Property = Label.FontSizeProperty, Value = 16d },
                    new Setter { Property = Label.TextColorProperty, Value = resources["DefaultTextColor"] }
                }
            });

            resources.Add("LinkStyle", new Style(typeof(CustomButton))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White },
                    new Setter { Property = Button.BorderColorProperty, Value = Color.Transparent },
                    new Setter { Property = Button.TextColorProperty, Value = resources["LinkColor"] },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = Button.FontSizeProperty, Value = 12d },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 15d },
                    new Setter { Property = Button.PaddingProperty, Value = new Thickness(0) },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.End },
                    new Setter { Property = Button.FontFamilyProperty, Value = semiBoldFont }
                }
            });

            resources.Add("StatusIcon", new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = 10d },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 10d },
                    new Setter { Property = Button.BorderRadiusProperty, Value = OnPlatformValue(15, 5) }
                }
            });

            var progressBarFillStyle = new Style(typeof(BoxView))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = resources["ProgressBarFillColor"] },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 13d },
                    new Setter { Property = BoxView.CornerRadiusProperty, Value = OnPlatformValue(new CornerRadius(25), new CornerRadius(7)) }
                }
            };
            resources.Add("ProgressBarFillStyle", progressBarFillStyle);

            resources.Add("CopayFirstProgressBarFillStyle", new Style(typeof(BoxView))
            {
                BasedOn = progressBarFillStyle,
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = resources["CopayFirstProgressBarFillColor"] }
                }
            });

            resources.Add("ProgressBarStyle", new Style(typeof(RelativeLayout))
            {
                Setters =
                {
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0) },
                    new Setter { Property = Layout.PaddingProperty, Value = new Thickness(0) },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 13d },
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = StyleConstants.ProgressBarWidth },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center }
                }
            });

            resources.Add("ProgressBarBackgroundStyle", new Style(typeof(BoxView))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 13d },
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = StyleConstants.ProgressBarWidth },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = resources["ProgressBarBackgroundColor"] },
                    new Setter { Property = BoxView.CornerRadiusProperty, Value = OnPlatformValue(new CornerRadius(25), new CornerRadius(7)) }
                }
            });

            resources.Add("HomeSubtitleStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = 16d },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 4, 0) },
                    new Setter { Property = Label.FontFamilyProperty, Value = semiBoldFont }
                }
            });

            resources.Add("VioletTitleLabelStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.TextColorProperty, Value = resources["VioletLabelColor"] },
                    new Setter { Property = Label.FontSizeProperty, Value = 16d },
                    new Setter { Property = Label.FontFamilyProperty, Value = semiBoldFont }
                }
            });

            Resources = resources;
        }

        private static string PlatformFontFamily(string fontName)
        {
            // Android resolves a bundled font as "file.ttf#Family", for example
            // "SourceSansPro-Regular.ttf#SourceSansPro-Regular"; iOS uses the family name alone.
            return OnPlatformValue($"{fontName}.ttf#{fontName}", fontName);
        }

        private static T OnPlatformValue<T>(T android, T iOS)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    return android;
                case Device.iOS:
                    return iOS;
                default:
                    // On any platform other than Android or iOS this yields default(T): null for
                    // fonts and CornerRadius(0) for corners.
                    return default(T);
            }
        }

        private void TrackUncaughtExceptions()
        {
            AppDomain.CurrentDomain.UnhandledException += HandleUncaughtExceptions;

            TaskScheduler.UnobservedTaskException += HandleUncaughtExceptions;
        }

        private void HandleUncaughtExceptions(object sender, EventArgs e)
        {
            LogException(sender, e);
        }

        private void LogException(object sender, object e)
        {
            // Only the task-exception branch breaks into an attached debugger.
            if (e is UnobservedTaskExceptionEventArgs eventArgs)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }

                TrackError(MemberConstants.UnhandledException, eventArgs.Exception);
            }
            else if (e is UnhandledExceptionEventArgs args)
            {
                TrackError(MemberConstants.UnhandledException, args.ExceptionObject as Exception);
            }
        }

        private static void TrackError(string name, Exception exception)
        {
            // With a debugger attached, or when the exception object is not an Exception, the
            // error is only logged locally instead of sent to App Center.
            if (!Debugger.IsAttached && exception != null)
            {
                // Soft Track Error to App Center
                Crashes.TrackError(exception);
            }
            else
            {
                FreshIOC.Container.Resolve<ILogger>().LogMessage($"{name}: {exception?.Message}");
            }
        }

        private static Task LoadServices()
        {
            return Task.CompletedTask;
        }

        private async Task UpdateApiSettings()
        {
            var platformConfigurationLoader = new XmlPlatformConfigurationLoader();
            var appConfig = await platformConfigurationLoader.GetValue<AppConfig>();

            var sharedSettings = await new XmlContentConfigurationLoader().GetValue<SharedSettingsContentResult>();
            if (sharedSettings == null)
            {
                FreshIOC.Container.Resolve<ILogger>().LogMessage("Shared Settings is null");
                return;
            }

            var envvars = await FreshIOC.Container.Resolve<IEnvironmentVariables>().GetEnvironmentVariables();
            if (envvars == null)
            {
                FreshIOC.Container.Resolve<ILogger>().LogMessage("Environment variables is null");
                return;
            }

            IApplicationSettingsController appSettingsController = FreshIOC.Container.Resolve<IApplicationSettingsController>();
            appSettingsController.SaveAdobeAnalyticsSettings(sharedSettings.AdobeAnalyticsSettings);
            appSettingsController.SaveApiSettings(sharedSettings.ApiSettings);
            appSettingsController.SaveAppBehaviorSettings(sharedSettings.AppBehaviorSettings);
            appSettingsController.SaveAppThemedSettings(sharedSettings.AppThemedSettings);
            appSettingsController.SaveAppConfig(appConfig);
            appSettingsController.SaveFeatureSwitchingSettings(sharedSettings.FeatureSwitchingSettings);
            appSettingsController.SaveGdruGeneSettings(sharedSettings.GdruGeneSettings);
            appSettingsController.SaveSslPinningSettings(sharedSettings.SslPinningSettings);
            appSettingsController.SaveUiSettings(sharedSettings.UiSettings);
        }

        private static Task InitializeAkavacheToStorage()
        {
            ICacheService cacheService = FreshIOC.Container.Resolve<ICacheService>();
            BlobCache.ApplicationName = "Member";
            BlobCache.EnsureInitialized();
            // Completes at once; the Task return type keeps the awaited call in OnStart unchanged.
            return Task.Delay(TimeSpan.Zero);
        }

        private void InitializeAppCenter()
        {
            AppCenter.Start(
                $"android={MemberConstants.AppCenterAndroidID};" +
                $"ios={MemberConstants.AppCenteriOSID}",
                typeof(Analytics), typeof(Crashes));
        }
    }
}
