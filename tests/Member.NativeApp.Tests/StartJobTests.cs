/*
 * Checks the first screen the app shows after start, as set by the served content and by
 * connectivity. Maintenance mode is turned on by editing content.json before start and turned off
 * later in the session's data folder, after which a refresh leaves maintenance. An offline start
 * waits on the no-internet page until connectivity returns and RETRY is tapped.
 */
using Plugin.Connectivity;
using Xunit;

namespace Member.NativeApp.Tests
{
    public class StartJobTests
    {
        [Fact]
        public void Start_fetches_content_and_shows_the_sign_in_page()
        {
            using var app = new AppSession();
            Assert.StartsWith("== LoginPage", app.Screen);
            Assert.Contains("#Username", app.Screen);
        }

        [Fact]
        public void Maintenance_page_refreshes_to_sign_in_once_the_flag_is_off()
        {
            const string on = "\"IsMaintenanceMode\": true", off = "\"IsMaintenanceMode\": false";
            using var app = new AppSession(data => AppSession.Edit(data, "content.json", off, on));
            Assert.StartsWith("== MaintenanceAppStartPage", app.Screen);

            // While the flag is still on, refresh stays on the maintenance page.
            Assert.StartsWith("== MaintenanceAppStartPage", app.Do("tap maintenancePage.refreshButton"));
            AppSession.Edit(app.DataDir, "content.json", on, off);
            Assert.StartsWith("== LoginPage", app.Do("tap maintenancePage.refreshButton"));
        }

        [Fact]
        public void Offline_start_shows_no_internet_page_and_retry_leads_on_once_online()
        {
            using var app = new AppSession(online: false);
            Assert.StartsWith("== NoInternetConnectionPage", app.Screen);

            CrossConnectivity.SetConnected(true);
            Assert.StartsWith("== LoginPage", app.Do("tap RETRY"));
        }
    }
}
