// Stand-in for Microsoft.AppCenter (with its Analytics and Crashes parts): records what it is given in memory, no network (no registry serves it here).
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
    public enum LogLevel { Verbose }

    public static class AppCenter
    {
        public static LogLevel LogLevel { get; set; }

        public static string AppSecret { get; private set; }

        public static List<Type> Services { get; } = new List<Type>();

        public static void Start(string appSecret, params Type[] services)
        {
            AppSecret = appSecret;
            lock (Services) Services.AddRange(services);
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics { }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static List<Exception> Errors { get; } = new List<Exception>();

        public static void TrackError(Exception exception)
        {
            lock (Errors) Errors.Add(exception);
        }
    }
}
