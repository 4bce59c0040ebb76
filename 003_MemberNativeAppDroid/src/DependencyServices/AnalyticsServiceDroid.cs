/*
 * Sends the app's analytics calls to Firebase Analytics on Android through the shared
 * IAnalyticsService interface. Each method fetches the Firebase instance from the current
 * activity's app context instead of keeping one in a field. The event overloads all end in the
 * dictionary overload, which cleans the event name and copies the parameters into an Android
 * Bundle before logging. Screen views go out as Firebase's screen-view event, with the screen name
 * as a parameter.
 */
using Android.OS;
using Firebase.Analytics;
using Member.NativeApp.Services;
using Plugin.CurrentActivity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Member.NativeApp.Droid.DependencyServices
{
    public class AnalyticsServiceDroid : IAnalyticsService
    {
        public void SetUserId(string userId)
        {
            var FirebaseAnalytics = Firebase.Analytics.FirebaseAnalytics.GetInstance(CrossCurrentActivity.Current.AppContext);
            FirebaseAnalytics.SetUserId(userId);
        }

        public void LogEvent(string eventId)
        {
            LogEvent(eventId, null);
        }

        public void LogScreenView(string screenName)
        {
            var FirebaseAnalytics = Firebase.Analytics.FirebaseAnalytics.GetInstance(CrossCurrentActivity.Current.AppContext);

            Bundle param = new Bundle();
            param.PutString(Firebase.Analytics.FirebaseAnalytics.Param.ScreenName, screenName);
            param.PutString(Firebase.Analytics.FirebaseAnalytics.Param.ScreenClass, null);
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.Event.ScreenView, param);
        }

        public void LogEvent(string eventId, string paramName, string value)
        {
            // Wraps the one pair in a dictionary, so a null paramName throws here before anything
            // is logged.
            LogEvent(eventId, new Dictionary<string, string> { { paramName, value } });
        }

        public void LogEvent(string eventId, IDictionary<string, string> parameters)
        {
            // Runs before the null check, so events without parameters still get a cleaned name.
            eventId = FixEventId(eventId);
            var FirebaseAnalytics = Firebase.Analytics.FirebaseAnalytics.GetInstance(CrossCurrentActivity.Current.AppContext);

            // A null dictionary logs the event with no Bundle, while an empty one logs it with an
            // empty Bundle.
            if (parameters == null)
            {
                FirebaseAnalytics.LogEvent(eventId, null);
                return;
            }

            Bundle param = new Bundle();
            foreach (var keyValue in parameters)
            {
                if (keyValue.Value == "1" && int.TryParse(keyValue.Value, out var valueint))
                {
                    param.PutInt(keyValue.Key, valueint);
                }
                else
                {
                    param.PutString(keyValue.Key, keyValue.Value);
                }
            }
            FirebaseAnalytics.LogEvent(eventId, param);
        }

        public void SetUserProperty(string name, string value)
        {
            var FirebaseAnalytics = Firebase.Analytics.FirebaseAnalytics.GetInstance(CrossCurrentActivity.Current.AppContext);
            FirebaseAnalytics.SetUserProperty(name, value);
        }

        private string FixEventId(string eventId)
        {
            if (string.IsNullOrWhiteSpace(eventId)) return "unknown";

            // Each run of characters other than letters, digits and underscore becomes one
            // underscore, e.g. "Add to-cart!" becomes "Add_to_cart_".
            eventId = Regex.Replace(eventId, @"[^a-zA-Z0-9_]+", "_", RegexOptions.Compiled);
            // 40 char limit
            return eventId.Substring(0, Math.Min(40, eventId.Length));
        }
    }
}
