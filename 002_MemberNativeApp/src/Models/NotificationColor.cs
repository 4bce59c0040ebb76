namespace Member.NativeApp.Models
{
    /// <summary>
    /// Notification color enum.
    /// </summary>
    public enum NotificationColor
    {
        /// <summary>
        /// red.
        /// </summary>
        Red,

        /// <summary>
        /// yellow.
        /// </summary>
        Yellow,

        /// <summary>
        /// blue.
        /// </summary>
        Blue,
    }
}
