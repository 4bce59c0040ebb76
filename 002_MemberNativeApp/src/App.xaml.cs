/*
 * Sets up the Xamarin.Forms application. The constructor tracks versions, builds all colors, fonts
 * and styles in code, sets JSON defaults, keeps the injected Autofac container in a static
 * property and picks the first page from connectivity and content maintenance state. RegisterPages
 * fills a ContainerBuilder whose built container the constructor later receives and RefreshContent
 * resolves from. Lifecycle overrides drive a session manager and connectivity checks, and
 * unhandled or unobserved exceptions are wrapped and passed to the error handler service.
 */
using System;
using System.Reflection;
using LabelHtml.Forms.Plugin.Abstractions;
using Member.NativeApp.Views.Controls;
using Autofac;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Xamarin.Essentials;
using Xamarin.Forms;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System.Globalization;
using Member.NativeApp.Services;
using Member.NativeApp.Services.Claims;
using Member.NativeApp.Services.TreatmentCost;
using Member.NativeApp.ViewModels.TreatmentCost;
using Member.NativeApp.Views;
using Member.NativeApp.Views.Componenets.Benefits;
using Member.NativeApp.Views.Popups;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Services;
using Member.NativeApp.Content;
using Plugin.Connectivity.Abstractions;
using Member.NativeApp.Constants;
using Member.NativeApp.Helpers;
using System.Threading.Tasks;
using Akavache;
using Member.NativeApp.RestClient;

namespace Member.NativeApp
{
    public partial class App : Xamarin.Forms.Application
    {
        /// <summary>
        /// Backing field for ServerHost; when it is null or empty the getter falls back to
        /// UrlConstants.OppdUrl.
        /// </summary>
        private static string serverHost;

        public App()
        {
        }

        /// <summary>
        /// Order matters here: InitializeComponent replaces Resources wholesale, and
        /// InitializePlatformSpecificStyles then reads TintColor and DefaultTextColor from it, so
        /// swapping these calls would fail the key lookups.
        /// </summary>
        public App(IContainer container)
        {
            VersionTracking.Track();

            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Application.SetEnableAccessibilityScalingForNamedFontSizes(Current.On<Xamarin.Forms.PlatformConfiguration.iOS>(), false);

            InitializeComponent();
            ConfigureJsonSettings();

            // Stored statically so RefreshContent and other static callers can resolve services;
            // until this constructor runs, Container is null.
            Container = container;
            InitializePlatformSpecificStyles();

            Device.SetFlags(new[] {
                "RadioButton_Experimental",
                "SwipeView_Experimental",
                "CarouselView_Experimental",
                "IndicatorView_Experimental",
            });

            // New threads without an explicit culture format numbers and dates as en-US instead of
            // following the device locale.
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("en-US");

            Akavache.Registrations.Start("My SELREBEX");

            // Content counts as usable only when a provider and its datasources exist and
            // maintenance mode is off; a null provider or null datasources leads to the
            // maintenance page.
            var isContentWork = ContentProvider.Current != null &&
                ContentProvider.Current.Datasources != null &&
                !ContentProvider.Current.Datasources.IsMaintenanceMode;

            // No connection takes priority and shows NoInternetConnectionPage without a
            // NavigationPage; otherwise a NavigationPage wraps LoginPage(false, true) or the
            // maintenance start page. Example: connected, datasources present and
            // IsMaintenanceMode false gives a NavigationPage around LoginPage.
            var mainPage = !CrossConnectivity.Current.IsConnected ? (Page) new NoInternetConnectionPage() : new NavigationPage(isContentWork ? (Page) new LoginPage(false, true) : new MaintenanceAppStartPage());

            MainPage = mainPage;

            AppCenter.Start("ios=YOUR_IOS_APP_SECRET;android=YOUR_ANDROID_APP_SECRET",
                   typeof(Analytics), typeof(Crashes));
        }

        /// <summary>
        /// Types registered without a lifetime get a new instance on each resolve, which is
        /// Autofac's default; only the treatment cost and claims services are shared single
        /// instances. Registration must happen before the builder is built into the container
        /// passed to the constructor.
        /// </summary>
        public static void RegisterPages(ContainerBuilder builder)
        {
            builder.RegisterType<HomePage>();
            builder.RegisterType<BenefitsPage>();
            builder.RegisterType<ClaimsPage>();
            builder.RegisterType<IdCardPage>();
            builder.RegisterType<FindCarePage>();
            builder.RegisterType<SettingsPage>();
            builder.RegisterType<ContactUsPage>();
            builder.RegisterType<MedicalBenefitsPage>();
            builder.RegisterType<VisionBenefitsPage>();
            builder.RegisterType<DentalBenefitsPage>();
            builder.RegisterType<PrescriptionBenefitsPage>();
            builder.RegisterType<MedicalBenefitsListView>();
            builder.RegisterType<BenefitCategoryPage>();
            builder.RegisterType<BillingLandingPage>();
            builder.RegisterType<MedicalClaimOnlinePage>();
            builder.RegisterType<PrivacyPolicyAlertPopup>();

            //Treatment Cost
            builder.RegisterType<TreatmentCostSelectPage>();
            builder.RegisterType<TreatmentCostBreakdownViewModel>();
            builder.RegisterType<TreatmentCostDetailsViewModel>();
            builder.RegisterType<TreatmentCostFiltersViewModel>();
            builder.RegisterType<TreatmentCostLocationsViewModel>();
            builder.RegisterType<TreatmentCostResultsViewModel>();
            builder.RegisterType<TreatmentCostSearchViewModel>();
            builder.RegisterType<TreatmentCostSelectViewModel>();
            builder.RegisterType<TreatmentCostService>().As<ITreatmentCostService>().SingleInstance();

            // Claims service
            builder.RegisterType<ClaimsService>().As<IClaimsService>().SingleInstance();            
        }

        /// <summary>
        /// Resolves IRestClient from the static Container, so this needs the constructor to have
        /// run first; the content URL is built from the current UrlConstants.Host.
        /// </summary>
        public static async Task RefreshContent()
        {
            await ContentProvider.Current.UpdateContent(Container.Resolve<IRestClient>(), UrlConstants.Content.SyncWithHost(UrlConstants.Host));
        }

        /// <summary>
        /// Example: with serverHost unset or set to an empty string, reads return
        /// UrlConstants.OppdUrl; after setting any non-empty value, reads return that value.
        /// </summary>
        public static string ServerHost
        {
            get
            {
                if (!string.IsNullOrEmpty(serverHost))
                {
                    return serverHost;
                }

                return UrlConstants.OppdUrl;
            }
            set => serverHost = value;
        }

        public static IContainer Container { get; private set; }
        /// <summary>
        /// Static hooks that other code assigns; OnResume and OnSleep invoke them with null
        /// arguments, and nothing happens while they are null.
        /// </summary>
        public static EventHandler OnResumeEventHandler { get; set; }
        public static EventHandler OnSleepEventHandler { get; set; }

        /// <summary>
        /// Expiry is subscribed here rather than in the constructor, so HandleSessionExpired can
        /// only fire after the app has started.
        /// </summary>
        protected override void OnStart()
        {
            TrackUncaughtExceptions();

            SessionManager.Instance.SessionDuration = TimeSpan.FromMinutes(20);
            SessionManager.Instance.OnSessionExpired += HandleSessionExpired;
        }

        protected override void OnSleep()
        {
            OnSleepEventHandler?.Invoke(this, null);
        }

        /// <summary>
        /// Only an active session is extended; an expired one is left to HandleSessionExpired.
        /// Connectivity is checked before the resume hook fires, and the Android login check runs
        /// last.
        /// </summary>
        protected override void OnResume()
        {
            if (SessionManager.Instance.IsSessionActive)
            {
                SessionManager.Instance.ExtendSession();
            }

            CheckInternetConnection();
            OnResumeEventHandler?.Invoke(this, null);
            CheckSessionExpirationForAndroid();
        }

        /// <summary>
        /// On Android only, finds a LoginPage that is either MainPage itself or the current page of
        /// a NavigationPage MainPage. If its SessionExpired flag is set, the message is shown and
        /// the flag cleared, so a later resume does not show it again. The type checks are exact,
        /// so subclasses of LoginPage do not match.
        /// </summary>
        private void CheckSessionExpirationForAndroid()
        {            
            if (Device.RuntimePlatform == "Android")
            {
                LoginPage loginPage = null;

                if (MainPage.GetType() == typeof(LoginPage))
                {
                    loginPage = MainPage as LoginPage;
                }
                else if (MainPage is NavigationPage &&  (MainPage as NavigationPage).CurrentPage.GetType() == typeof(LoginPage))
                {
                    loginPage = (MainPage as NavigationPage).CurrentPage as LoginPage;
                }

                if (loginPage != null && loginPage.SessionExpired)
                {
                    loginPage.ShowSessionExpiredMessage();
                    loginPage.SessionExpired = false;
                }
            }
        }

        /// <summary>
        /// The visible page is MainPage when it is a ContentPage, otherwise the current page of a
        /// NavigationPage. Back online on the no-internet page, it pops that page if something lies
        /// beneath, or replaces MainPage with the start page when it is the root, as the
        /// constructor creates it. Offline, it closes all popups and pushes the no-internet page
        /// unless it is already showing.
        /// </summary>
        private void CheckInternetConnection()
        {
            var isCurrentPageNoInternetConnection = (Current.MainPage is ContentPage mainPageContentPage ? mainPageContentPage : (Current.MainPage as NavigationPage)?.CurrentPage) is NoInternetConnectionPage;

            if (CrossConnectivity.Current.IsConnected)
            {
                if (isCurrentPageNoInternetConnection)
                {
                    if (Current.MainPage.Navigation.NavigationStack.Count > 1)
                    {
                        Current.MainPage.Navigation.PopAsync();
                    }
                    else
                    {
                        Current.MainPage = NavigationHelper.GetStartPage(true);
                    }
                }
            }
            else
            {
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    PopupNavigation.Instance.PopAllAsync();
                }

                if (!isCurrentPageNoInternetConnection)
                {
                    Current.MainPage.Navigation.PushAsync(new NoInternetConnectionPage());
                }
            }
        }

        /// <summary>
        /// Stops session tracking, closes one open modal page if there is any, then pushes a
        /// LoginPage created with true onto the main navigation stack.
        /// </summary>
        private async void HandleSessionExpired(object sender, EventArgs e)
        {
            SessionManager.Instance.EndTrackSession();

            if (Current.MainPage.Navigation.ModalStack.Count > 0)
            {
                await Current.MainPage.Navigation.PopModalAsync(false);
            }

            await Current.MainPage.Navigation.PushAsync(new LoginPage(true), true);
        }

        /// <summary>
        /// iOS above version 12 keeps the control's default tint and uses the app tint only for
        /// selected text, with the default text color when disabled. Other platforms and older iOS
        /// tint the whole control. Colors come from Resources, so InitializeComponent must run
        /// first.
        /// </summary>
        private void InitializePlatformSpecificStyles()
        {
            if (DeviceInfo.Platform == DevicePlatform.iOS && DeviceInfo.Version.Major > 12)
            {
                var segmentStyle = new Style(typeof(SegmentedControl.FormsPlugin.Abstractions.SegmentedControl));
                segmentStyle.Setters.Add(new Setter()
                {
                    Property = SegmentedControl.FormsPlugin.Abstractions.SegmentedControl.TintColorProperty,
                    Value = SegmentedControl.FormsPlugin.Abstractions.SegmentedControl.TintColorProperty.DefaultValue
                });

                segmentStyle.Setters.Add(new Setter()
                {
                    Property = SegmentedControl.FormsPlugin.Abstractions.SegmentedControl.SelectedTextColorProperty,
                    Value = (Color)Resources["TintColor"]
                });

                segmentStyle.Setters.Add(new Setter()
                {
                    Property = SegmentedControl.FormsPlugin.Abstractions.SegmentedControl.DisabledColorProperty,
                    Value = (Color)Resources["DefaultTextColor"]
                });

                Resources.Add(segmentStyle);

            }
            else
            {
                Style segmentStyle = new Style(typeof(SegmentedControl.FormsPlugin.Abstractions.SegmentedControl));
                segmentStyle.Setters.Add(new Setter()
                {
                    Property = SegmentedControl.FormsPlugin.Abstractions.SegmentedControl.TintColorProperty,
                    Value = (Color)Resources["TintColor"]
                });

                Resources.Add(segmentStyle);
            }
        }

        /// <summary>
        /// Merges Colors.xaml and Converters.xaml from this assembly, adds named colors, then
        /// implicit and keyed styles that look those colors up by key. Each color must therefore be
        /// added before any style that reads it. Platform-dependent values come from
        /// OnPlatformValue, so on platforms other than Android and iOS those setters get default
        /// values.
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

        /// <summary>
        /// Android needs the font file name and the family after a hash; iOS uses only the family.
        /// Example: "SourceSansPro-Regular" becomes
        /// "SourceSansPro-Regular.ttf#SourceSansPro-Regular" on Android, stays unchanged on iOS,
        /// and is null elsewhere.
        /// </summary>
        internal static string PlatformFontFamily(string fontName)
        {
            return OnPlatformValue($"{fontName}.ttf#{fontName}", fontName);
        }

        /// <summary>
        /// Any platform other than Android and iOS gets default(T), such as null for strings or 0
        /// for int.
        /// </summary>
        private static T OnPlatformValue<T>(T android, T iOS)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    return android;
                case Device.iOS:
                    return iOS;
                default:
                    return default(T);
            }
        }

        /// <summary>
        /// Attached in OnStart; both handlers end up in SendUnhandledErrorStackTrace.
        /// </summary>
        private void TrackUncaughtExceptions()
        {
            AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;

            TaskScheduler.UnobservedTaskException += TaskSchedulerOnUnobservedTaskException;
        }

        /// <summary>
        /// Applies to every JsonConvert call made without explicit settings: property names become
        /// camelCase, and Populate sets members missing from the JSON to their DefaultValue
        /// attribute value.
        /// </summary>
        private void ConfigureJsonSettings()
        {
            JsonConvert.DefaultSettings = () => new JsonSerializerSettings
            {
                ContractResolver = new DefaultContractResolver
                {
                    NamingStrategy = new CamelCaseNamingStrategy()
                },
                DefaultValueHandling = DefaultValueHandling.Populate
            };
        }

        /// <summary>
        /// Marking the exception observed stops the runtime from escalating it. It is then wrapped
        /// under a label naming its source before being reported.
        /// </summary>
        private void TaskSchedulerOnUnobservedTaskException(object sender, System.Threading.Tasks.UnobservedTaskExceptionEventArgs unobservedTaskExceptionEventArgs)
        {
            unobservedTaskExceptionEventArgs.SetObserved();

            var exception = new Exception("TaskSchedulerOnUnobservedTaskException", unobservedTaskExceptionEventArgs.Exception);
            SendUnhandledErrorStackTrace(exception);
        }

        /// <summary>
        /// Wraps the thrown object as the inner exception under a label naming its source, so
        /// reports can tell the two handlers apart.
        /// </summary>
        private void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs unhandledExceptionEventArgs)
        {
            var exception = new Exception("CurrentDomainOnUnhandledException", (unhandledExceptionEventArgs.ExceptionObject as Exception)); ;
            SendUnhandledErrorStackTrace(exception);
        }

        /// <summary>
        /// Both exception handlers end here, passing null as the second argument to
        /// ErrorHandlerService.ShowExceptionStackTrace.
        /// </summary>
        private void SendUnhandledErrorStackTrace(Exception ex)
        {
            ErrorHandlerService.ShowExceptionStackTrace(ex, null);
        }
    }
}
