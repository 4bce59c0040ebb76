/*
 * Drives the member app through text commands on an AppSession: it signs in, taps or types by
 * label or automation id, and matches the screen text that comes back. Device features are fakes
 * whose static state the tests set and read back. PhoneDialer, Launcher and Browser keep the
 * targets they opened, MediaGallery hands out a preset file, CrossConnectivity and
 * CrossFingerprint are switched by hand, and Preferences keeps the biometric settings. Because
 * that state outlives one test, tests that change the sensor reset it in finally blocks through
 * NoSensor. Some tests rewrite the served content.json before start to change the minimum version
 * or a page route.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using FormsTextPlatform;
using Member.NativeApp.Constants;
using Member.NativeApp.Views.Componenets.FindProvider;
using NativeMedia;
using Plugin.Connectivity;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using Application = Xamarin.Forms.Application;

namespace Member.NativeApp.Tests
{
    public class NavigationAndSettingsJobTests
    {
        /// <summary>
        /// Starts a session with the default account and fails the test unless sign-in lands on the
        /// home page, so callers can assume a signed-in app; the optional data callback edits the
        /// served files before the app starts.
        /// </summary>
        static AppSession SignedIn(string user = "jsmith", string password = "Harbor#2024", Action<string> data = null)
        {
            var app = new AppSession(data);
            Assert.StartsWith("== HomePage", app.SignIn(user, password));
            return app;
        }

        /// <summary>
        /// Goes from the home card through the instruction page into the form and opens the add-gym
        /// page, returning that page's screen.
        /// </summary>
        static string OpenAddGym(AppSession app)
        {
            app.Do("tap fitnessReimbursement.fitnessReimbursementStartView.button");
            app.Do("tap Next");
            return app.Do("tap fitnessReimbursement.memberSelectionPage.addGymLabel");
        }

        /// <summary>
        /// Puts the shared fake sensor and both biometric preferences back to off, so the next test
        /// starts from a device without biometrics.
        /// </summary>
        static void NoSensor()
        {
            CrossFingerprint.Set(AuthenticationType.None, true);
            Preferences.Set(UserSettingsConstants.IsTouchIDEnabled, false);
            Preferences.Set(UserSettingsConstants.IsFaceIDEnabled, false);
        }

        [Fact]
        public void Bottom_bar_and_more_menu_open_their_pages_call_us_and_sign_out()
        {
            using var app = SignedIn();
            Assert.StartsWith("== ClaimsPage", app.Do("tap Claims"));
            Assert.StartsWith("== HomePage", app.Do("tap Home"));
            // The more menu lists its entries as labels, and Contact Us is marked tappable, which
            // the next step relies on.
            Assert.Contains("Label: Contact Us [tap]", app.Do("tap menu"));
            Assert.StartsWith("== ContactUsPage", app.Do("tap Contact Us"));
            Assert.StartsWith("== HomePage", app.Do("tap close"));
            app.Do("tap CallUsButton");
            // Opened keeps every number the fake dialer received, so Last is the one from this
            // tap.
            Assert.Equal("(212) 555-0100", PhoneDialer.Opened.Last());
            Assert.StartsWith("== LoginPage", app.Do("tap additionalMenu.signOutLabel"));
        }

        [Fact]
        public void Find_care_shows_search_terms_with_the_members_specialties_and_dials_a_result()
        {
            using var app = SignedIn();
            app.Do("tap menu");
            var screen = app.Do("tap Find Care");
            Assert.StartsWith("== FindCarePage", screen);
            // The search-type picker lists its options inline, and the empty value after the
            // location placeholder shows that no location was filled in.
            Assert.Contains("Providers by Specialty  (options: Providers by Specialty | Providers by Name", screen);
            Assert.Contains("\"findAProvider.searchTermsView.locationPlaceholder\": " + Environment.NewLine, screen);
            var terms = TextPlatform.Invoke(() => Application.Current.MainPage.Descendants().OfType<FindProviderSearchTermsView>().Single());
            // The specialty list is held only in the private field itemSource, so the test reads
            // it by reflection; renaming that field breaks this test.
            var specialties = (Dictionary<string, string>)terms.GetType().GetField("itemSource", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(terms);
            Assert.Contains("Cardiology", specialties.Values);
            app.Do("tap 555-555-0100");
            Assert.Equal("555-555-0100", PhoneDialer.Opened.Last());
        }

        [Fact]
        public void Billing_lists_the_members_activity_and_filters_statements_and_payments()
        {
            // Uses a second account, whose billing activity the assertions below expect.
            using var app = SignedIn("agarcia", "Sunrise#2024");
            app.Do("tap menu");
            var all = app.Do("tap Billing and Payments");
            // This account is not shown the child-plan notice.
            Assert.DoesNotContain("notificationForChildPlan", all);
            Assert.Contains("INV-20002-00", all);
            Assert.Contains("EFT-50655", all);
            Assert.Contains("SHOW MORE", all);
            // The All tab mixes invoices and EFT payments and pages them with SHOW MORE; Payments
            // keeps only EFT entries and Statements only INV ones.
            var payments = app.Do("tap Payments");
            Assert.Contains("EFT-50211", payments);
            Assert.DoesNotContain("INV-", payments);
            var statements = app.Do("tap Statements");
            Assert.Contains("INV-20002-05", statements);
            Assert.DoesNotContain("EFT-", statements);
        }

        [Fact]
        public void Gym_reimbursement_runs_from_instructions_to_the_add_gym_form()
        {
            using var app = SignedIn();
            Assert.StartsWith("== GymReimbursementInstructPage", app.Do("tap fitnessReimbursement.fitnessReimbursementStartView.button"));
            Assert.StartsWith("== GymReimbursementFormPage", app.Do("tap Next"));
            // Picks the member the gym is added for, whose name the add-gym page then shows.
            app.Do("type CustomerPicker Mary L. 09/30/1983");
            Assert.Contains("Label: Mary Smith", app.Do("tap fitnessReimbursement.memberSelectionPage.addGymLabel"));
            app.Do("type fitnessReimbursement.addGymPage.gymNamePlaceholder Harbor Fitness");
            app.Do("type fitnessReimbursement.addGymPage.feesPaidPlaceholder 240");
            app.Do("type fitnessReimbursement.addGymPage.visitNumberPlaceholder 52");
            // The fake gallery returns whatever path PickFile names. So the receipt is written
            // into the session's data folder before the pick, and PickFile is cleared afterwards
            // so that later picks get no file.
            MediaGallery.PickFile = Path.Combine(app.DataDir, "gym-receipt.jpg");
            File.WriteAllText(MediaGallery.PickFile, "receipt");
            app.Do("tap claims.medicalClaimsForm.tapToUploadTitle");
            var form = app.Do("tap attachments.addfromGallery");
            MediaGallery.PickFile = null;
            Assert.Contains("Label: gym-receipt.jpg", form);
            // The visit count typed before the upload is still there after it.
            Assert.Contains("visitNumberPlaceholder\": 52", form);
            // The payment tooltip opens as its own page, CloseButton returns to the add page, and
            // cancel goes back to the form.
            Assert.StartsWith("== DescriptionTooltip", app.Do("tap fitnessReimbursement.addGymPage.paymentTooltipTitle"));
            Assert.StartsWith("== GymReimbursementAddPage", app.Do("tap CloseButton"));
            Assert.StartsWith("== GymReimbursementFormPage", app.Do("tap fitnessReimbursement.addGymPage.cancelButton"));
        }

        [Fact]
        public void Settings_keeps_the_biometric_toggle_and_the_next_sign_in_reads_it_back()
        {
            using var app = new AppSession();
            // The fingerprint sensor is switched on before sign-in, which is why sign-in stops at
            // the Touch ID setup page instead of home.
            CrossFingerprint.Set(AuthenticationType.Fingerprint, true);
            try
            {
                Assert.StartsWith("== SetupTouchIDPage", app.SignIn("jsmith", "Harbor#2024"));
                // The setup page's enable button opens settings with the switch off; tapping the
                // switch turns it on and stores the preference.
                Assert.Contains("Switch #TouchID: off", app.Do("tap setupTouchIDPage.enableButtonText"));
                Assert.Contains("Switch #TouchID: on", app.Do("tap TouchID"));
                Assert.True(Preferences.Get(UserSettingsConstants.IsTouchIDEnabled, false));
                app.Do("tap Privacy Policy");
                // The privacy link opens the server's privacy-policy path through the launcher.
                Assert.Equal(app.Url + "/privacy-policy", Launcher.Opened.Last());
                app.Do("tap close");
                app.Do("tap menu");
                // After sign-out the sign-in page carries the Touch ID control because the
                // preference is now on, and the second password sign-in skips the setup page.
                Assert.Contains("#TouchIDContainer", app.Do("tap additionalMenu.signOutLabel"));
                Assert.StartsWith("== HomePage", app.SignIn("jsmith", "Harbor#2024"));
            }
            finally
            {
                NoSensor();
            }
        }

        [Fact]
        public void Update_popup_opens_the_store_and_the_hipaa_notice_shows_for_a_restricted_member()
        {
            // The edit raises the minimum version in content.json above the app's own, so the app
            // opens on the update popup; the using block ends this session before the signed-in
            // one below is created.
            using (var app = new AppSession(data => AppSession.Edit(data, "content.json", "\"appVersion\": \"1.0\"", "\"appVersion\": \"2.0\"")))
            {
                Assert.StartsWith("== popup UpdateApp", app.Screen);
                app.Do("tap UpdateButton");
                Assert.Contains("play.google.com", Browser.Opened.Last());
            }

            using var signedIn = SignedIn();
            signedIn.Do("tap menu");
            signedIn.Do("tap Estimate Treatment Costs");
            // Choosing the restricted dependent in the picker replaces the treatment selector with
            // the unavailable notice.
            Assert.Contains("medicalCostEstimate.page.treatmentSelectorUnavailable", signedIn.Do("type CustomerPicker Lucas J. 01/19/2005"));
        }

        [Theory]
        [InlineData("1.1", true)]
        [InlineData("1.0.0.020126", true)]
        [InlineData("1.0", false)]
        [InlineData("0.9.9", false)]
        public void Update_is_required_only_below_the_minimum_version(string minimum, bool required)
        {
            // Only the minimum version differs between rows. The expected results show that the
            // app's version counts as below 1.1 and 1.0.0.020126 but not below 1.0 or 0.9.9.
            using var app = new AppSession(data => AppSession.Edit(data, "content.json", "\"appVersion\": \"1.0\"", $"\"appVersion\": \"{minimum}\""));
            Assert.StartsWith(required ? "== popup UpdateApp" : "== LoginPage", app.Screen);
        }

        [Theory]
        [InlineData("12", "12")]
        [InlineData("7b", "5")]
        [InlineData("99999999999", "5")]
        [InlineData("00", "")]
        public void Gym_visit_count_keeps_digits_reverts_non_numbers_and_clears_zero(string typed, string shown)
        {
            using var app = SignedIn();
            OpenAddGym(app);
            // A known value is set first, so each row shows what the next entry leaves. Plain
            // digits are kept, text with a letter and a number that is too long both bring back 5,
            // and all zeros empty the field.
            app.Do("type fitnessReimbursement.addGymPage.visitNumberPlaceholder 5");
            var screen = app.Do("type fitnessReimbursement.addGymPage.visitNumberPlaceholder " + typed);
            Assert.Contains("visitNumberPlaceholder\": " + shown + Environment.NewLine, screen);
        }

        [Theory]
        [InlineData(AuthenticationType.Fingerprint, "Switch #TouchID: on", "#FaceID")]
        [InlineData(AuthenticationType.Face, "Switch #FaceID: on", "#TouchID")]
        [InlineData(AuthenticationType.None, "moreInfoPage.title", "Switch")]
        public void Settings_shows_only_the_devices_sensor_and_turns_off_the_others_preference(AuthenticationType sensor, string shown, string hidden)
        {
            using var app = new AppSession();
            // The sensor is set after the session is created but before sign-in. Both preferences
            // start on, so the test can see Settings turn off the one the device cannot use. With
            // no sensor the page shows the more-info text and no switch at all.
            CrossFingerprint.Set(sensor, true);
            Preferences.Set(UserSettingsConstants.IsTouchIDEnabled, true);
            Preferences.Set(UserSettingsConstants.IsFaceIDEnabled, true);
            try
            {
                Assert.StartsWith("== HomePage", app.SignIn("jsmith", "Harbor#2024"));
                app.Do("tap menu");
                var settings = app.Do("tap Settings");
                Assert.Contains(shown, settings);
                Assert.DoesNotContain(hidden, settings);
                // Each preference stays true only when its own sensor is present, and the true
                // default means a missing key would not pass as off.
                Assert.Equal(sensor == AuthenticationType.Fingerprint, Preferences.Get(UserSettingsConstants.IsTouchIDEnabled, true));
                Assert.Equal(sensor == AuthenticationType.Face, Preferences.Get(UserSettingsConstants.IsFaceIDEnabled, true));
            }
            finally
            {
                NoSensor();
            }
        }

        [Theory]
        [InlineData(true, "== NoInternetConnectionPage")]
        [InlineData(false, "== HomePage")]
        public void Menu_item_offline_waits_behind_the_no_internet_page_and_an_unknown_page_opens_home(bool offline, string shown)
        {
            // Offline rows keep content.json as it is. Online rows rename the ContactUsPage route
            // to an unknown ContactPage, and the app answers that by opening home.
            using var app = SignedIn(data: offline ? null : d => AppSession.Edit(d, "content.json", "\"ContactUsPage\"", "\"ContactPage\""));
            app.Do("tap menu");
            // Connectivity is changed only after the menu is open, so only the menu tap sees it;
            // it is restored before RETRY so the retry can proceed and later tests start online.
            CrossConnectivity.SetConnected(!offline);
            Assert.StartsWith(shown, app.Do("tap Contact Us"));
            CrossConnectivity.SetConnected(true);
            if (offline)
                Assert.StartsWith("== ContactUsPage", app.Do("tap RETRY"));
        }
    }
}
