// Stand-in for Firebase.Analytics: records the user id, user properties and logged events in memory (no registry serves it here).
using System.Collections.Generic;
using Android.Content;
using Android.OS;

namespace Firebase.Analytics
{
    public sealed class FirebaseAnalytics
    {
        private static readonly FirebaseAnalytics instance = new FirebaseAnalytics();

        public static string UserId { get; private set; }

        public static Dictionary<string, string> UserProperties { get; } = new Dictionary<string, string>();

        public static List<(string Name, Dictionary<string, object> Parameters)> Events { get; } = new List<(string, Dictionary<string, object>)>();

        public static FirebaseAnalytics GetInstance(Context context) => instance;

        public void SetUserId(string userId) => UserId = userId;

        public void SetUserProperty(string name, string value)
        {
            lock (UserProperties) UserProperties[name] = value;
        }

        /// <summary>
        /// Events only go into the static Events list and are never sent, unlike Firebase
        /// Analytics, which uploads them.
        /// </summary>
        public void LogEvent(string name, Bundle parameters)
        {
            lock (Events) Events.Add((name, parameters == null ? null : new Dictionary<string, object>(parameters.Values)));
        }

        public static class Event
        {
            public const string ScreenView = "screen_view";
        }

        public static class Param
        {
            public const string ScreenName = "screen_name";
            public const string ScreenClass = "screen_class";
        }
    }
}
