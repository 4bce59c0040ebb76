namespace Member.NativeApp.Services
{
    using System.Collections.Generic;

    /// <summary>
    /// Analytics service.
    /// </summary>
    public interface IAnalyticsService
    {
        /// <summary>
        /// Logs the event.
        /// </summary>
        /// <param name="eventId">Event identifier.</param>
        void LogEvent(string eventId);

        /// <summary>
        /// Logs the event.
        /// </summary>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="paramName">Parameter name.</param>
        /// <param name="value">Value.</param>
        void LogEvent(string eventId, string paramName, string value);

        /// <summary>
        /// Logs the screen view.
        /// </summary>
        /// <param name="screenName">Screen name.</param>
        void LogScreenView(string screenName);

        /// <summary>
        /// Logs the event.
        /// </summary>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="parameters">Parameters.</param>
        void LogEvent(string eventId, IDictionary<string, string> parameters);

        /// <summary>
        /// Sets the user identifier.
        /// </summary>
        /// <param name="userId">User identifier.</param>
        void SetUserId(string userId);

        /// <summary>
        /// Sets the user property.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="value">Value.</param>
        void SetUserProperty(string name, string value);
    }
}
