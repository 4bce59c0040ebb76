/*
 * A notification message whose color defaults to blue and which can be closed unless set
 * otherwise.
 */
using Xamarin.Forms;

namespace Member.NativeApp.Models
{
    public class NotificationItem
    {
        public string? Message { get; set; }

        public NotificationColor Color { get; set; } = NotificationColor.Blue;

        public bool CloseEnabled { get; set; } = true;
    }
}
