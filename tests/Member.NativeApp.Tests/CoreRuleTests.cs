/*
 * Checks three app rules with no server: the idle session timer, how API addresses are built from
 * App.ServerHost, and how DictionaryConverter looks up content text.
 */
using System;
using System.Globalization;
using System.Threading;
using FormsTextPlatform;
using Member.NativeApp.Constants;
using Member.NativeApp.Content;
using Member.NativeApp.Converters;
using Member.NativeApp.Services;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Member.NativeApp.Tests
{
    public class CoreRuleTests
    {
        [Fact]
        public void Session_expires_after_its_idle_duration_unless_extended_or_ended()
        {
            TextPlatform.Init();
            var session = new SessionManager { SessionDuration = TimeSpan.FromMilliseconds(1800) };
            var expired = 0;
            session.OnSessionExpired += (s, e) => expired++;

            // Timeline with an 1800 ms duration: extended at 0 and again at about 1200, the
            // deadline moves to about 3000, so at 2400 nothing has fired, and at about 4400 it has
            // fired once. After EndTrackSession a further 2500 ms passes the new deadline with no
            // second event.
            session.ExtendSession();
            Thread.Sleep(1200);
            session.ExtendSession();
            Thread.Sleep(1200);
            Assert.Equal(0, expired);
            Assert.True(session.IsSessionActive);

            Thread.Sleep(2000);
            Assert.Equal(1, expired);
            Assert.False(session.IsSessionActive);

            session.ExtendSession();
            session.EndTrackSession();
            Thread.Sleep(2500);
            Assert.Equal(1, expired);
        }

        [Fact]
        public void Addresses_follow_the_server_host_and_fall_back_to_the_default()
        {
            // The host's trailing slash is not doubled when the API path is appended.
            App.ServerHost = "http://127.0.0.1:9/";
            Assert.Equal("http://127.0.0.1:9/api/claims/getclaimlist", UrlConstants.Claims.GetClaimList);
            Assert.Equal("http://127.0.0.1:9/api/content/sync", UrlConstants.Content.SyncWithHost(App.ServerHost));

            App.ServerHost = string.Empty;
            Assert.Equal(UrlConstants.OppdUrl + "/api/account/login", UrlConstants.Account.Login);
        }

        [Fact]
        public void Dictionary_converter_reads_the_content_entry_and_shows_the_key_when_missing()
        {
            ContentProvider.Current.Dictionaries = new DictionaryProvider(JObject.Parse("{ loginPage: { title: 'Sign in' } }"));
            var converter = new DictionaryConverter();
            Assert.Equal("Sign in", converter.Convert(null, typeof(string), "loginPage.title", CultureInfo.InvariantCulture));
            Assert.Equal("loginPage.missing", converter.Convert(null, typeof(string), "loginPage.missing", CultureInfo.InvariantCulture));
        }
    }
}
