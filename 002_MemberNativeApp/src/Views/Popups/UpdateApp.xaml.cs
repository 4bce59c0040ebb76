/*
 * Decides whether the installed app is older than a minimum version read from the content
 * dictionary, and if so shows itself as a modal popup that points the user to the store page for
 * their platform. CheckUpdates sets the bound display texts and UpdateRequired, then compares the
 * versions one numeric segment at a time. Because the page is its own binding context, the XAML
 * sees these property changes directly. Once shown, the popup stays open when the background is
 * tapped or the back button is pressed.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

using Member.NativeApp.Content;

namespace Member.NativeApp.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateApp : PopupPage
    {
        #region Constructors

        public UpdateApp()
        {
            InitializeComponent();

            // Configure base properties:
            this.BackgroundColor = Color.FromRgba(0, 0, 0, 0.5);
            // Tapping the dimmed area around the popup does not close it.
            this.CloseWhenBackgroundIsClicked = false;

            // Update flag:
            this.UpdateRequired = false;

            // Data-Binding Support:
            this.BindingContext = this;
        }

        #endregion

        #region Accessors

        private bool myupdateRequired;

        /// <summary>
        /// Raises a change notification only when the value actually changes, so bindings refresh
        /// just once per real change.
        /// </summary>
        public bool UpdateRequired
        {
            get => myupdateRequired;
            set
            {
                if (myupdateRequired == value)
                    return;

                myupdateRequired = value;
                this.OnPropertyChanged(nameof(UpdateRequired));
            }
        }

        private string myCurrentVersion;

        public string CurrentVersion
        {
            get => myCurrentVersion;
            set
            {
                // Ordinal comparison, and two nulls count as equal, so setting null over null
                // raises no event.
                if (string.Equals(myCurrentVersion, value, StringComparison.Ordinal))
                    return;

                myCurrentVersion = value;
                this.OnPropertyChanged(nameof(CurrentVersion));
            }
        }

        private string myMinimumVersion;

        public string MinimumVersion
        {
            get => myMinimumVersion;
            set
            {
                if (string.Equals(myMinimumVersion, value, StringComparison.Ordinal))
                    return;

                myMinimumVersion = value;
                this.OnPropertyChanged(nameof(MinimumVersion));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns true only when an update is needed and the popup has been scheduled to open.
        /// Every other path, including a thrown exception, returns false.
        /// </summary>
        public async Task<bool> CheckUpdates()
        {
            try
            {
                // 1. Fetch the application version:
                var currentVersion = (Device.RuntimePlatform == "iOS") ? AppInfo.BuildString : AppInfo.VersionString;

                // 2. Retrieve the minimum required version:
                var minimumVersion = ContentProvider.Current.Dictionaries["updateAppPage.appVersion"] ?? string.Empty;

                // The display texts are set before the comparison, so they are filled in even when
                // no comparison can be made.
                this.CurrentVersion = $"Current: {currentVersion}";
                this.MinimumVersion = $"Available: {minimumVersion}";

                // 3. Determine whether the app version is at least the minimum version:
                if (!string.IsNullOrEmpty(currentVersion) && !string.IsNullOrEmpty(minimumVersion))
                {
                    // Split the versions up based-on segments:
                    var currentSegments = currentVersion.Split('.');
                    var minimumSegments = minimumVersion.Split('.');

                    // Only the shorter segment count is compared, and at most 4 segments. For
                    // example, "1.2.10" against "1.3" gives a count of 2: segment 0 is 1 against
                    // 1, and segment 1 is 2 against 3, so an update is required.
                    int count = (currentSegments.Length <= minimumSegments.Length) ? currentSegments.Length : minimumSegments.Length;
                    if (count > 4) 
                        count = 4;
                    for (int i = 0; i < count; i++)
                    {
                        // If a segment on either side is not an integer, that pair is skipped and
                        // the loop moves on to the next segment.
                        if (int.TryParse(currentSegments[i], out int target) && int.TryParse(minimumSegments[i], out int minimum))
                        {
                            // The first segment that differs decides the result. A higher current
                            // segment means the app is new enough.
                            if (minimum < target)
                            {
                                this.UpdateRequired = false;
                                return false;
                            }
                            else if (minimum != target)
                            {
                                this.UpdateRequired = true;
                                // Runs once after one second because the callback returns false.
                                // The method returns true before the popup actually appears.
                                Xamarin.Forms.Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                                    {
                                        PopupNavigation.Instance.PushAsync(this);
                                        return false;
                                    });
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception) { }

            // Reached when every compared segment is equal, when either version string is empty,
            // or after an exception.
            this.UpdateRequired = false;
            return false;
        }

        /// <summary>
        /// Opens the store page for this platform in the system-preferred browser. Any failure is
        /// ignored and leaves the popup open.
        /// </summary>
        public async void UpdateButtonHandler(object sender, EventArgs e)
        {
            try
            {
                if (Device.RuntimePlatform == "iOS")
                    await Browser.OpenAsync("https://apps.apple.com/us/app/id<APP_STORE_ID>?ls=1",  BrowserLaunchMode.SystemPreferred);
                else
                    await Browser.OpenAsync("https://play.google.com/store/apps/details?id=<PLAY_STORE_PACKAGE_ID>", BrowserLaunchMode.SystemPreferred);
            }
            catch
            {
            }
        }

        #endregion

        #region Overridden Methods Support

        /// <summary>
        /// Returning true consumes the hardware back button, so the popup cannot be dismissed that
        /// way.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        #endregion
    }
}
