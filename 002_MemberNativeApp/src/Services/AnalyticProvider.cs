/*
 * Gives the app one analytics object, Current. Each of its calls resolves IAnalyticsService from
 * App.Container at the moment of the call and passes its arguments through unchanged, so the
 * container must be built before anything is logged.
 */
using System.Collections.Generic;
using Autofac;
using SELREBEX.Foundation.Member.DataContracts.UserModels;

namespace Member.NativeApp.Services
{
    /// <summary>
    /// The app's analytics: forwards to the platform's IAnalyticsService from the container.
    /// </summary>
    public class AnalyticProvider : IAnalyticsService
    {
        public static AnalyticProvider Current { get; } = new AnalyticProvider();

        /// <summary>
        /// The service is resolved on every access rather than kept, so each call uses whatever the
        /// container is registered with at that time.
        /// </summary>
        private static IAnalyticsService Service => App.Container.Resolve<IAnalyticsService>();

        public void LogEvent(string eventId) => Service.LogEvent(eventId);

        public void LogEvent(string eventId, string paramName, string value) => Service.LogEvent(eventId, paramName, value);

        public void LogEvent(string eventId, IDictionary<string, string> parameters) => Service.LogEvent(eventId, parameters);

        public void LogScreenView(string screenName) => Service.LogScreenView(screenName);

        public void SetUserId(string userId) => Service.SetUserId(userId);

        public void SetUserProperty(string name, string value) => Service.SetUserProperty(name, value);

        public void TrackUserInfo(MemberUserProfile profile)
        {
            // A profile that lacks any step of either chain sends null as the user id or as the
            // plan_type value instead of throwing.
            SetUserId(profile?.BasicUserProfile?.UserId);
            SetUserProperty("plan_type", profile?.ExtendedProfile?.CoreEligibility?.Plan?.PlanType);
        }
    }
}
