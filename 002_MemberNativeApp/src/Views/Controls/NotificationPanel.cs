/*
 * Stacks notification item views 10 units apart. AddItems replaces any existing children, sorts
 * the items into red, yellow and other buckets, and shows at most one per bucket: the first red,
 * then the first yellow, then the first of any other colour, in that order whatever the input
 * order. Each view gets this panel as its parent so that closing items can hide the panel once
 * none remain visible.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Member.NativeApp.Models;
using Xamarin.Forms;

namespace Member.NativeApp.Views.Controls
{
    public class NotificationPanel : StackLayout
    {
        public NotificationPanel()
        {
            Spacing = 10;
        }

        /// <summary>
        /// The method contains no await, so all its work finishes before the returned task is
        /// handed back.
        /// </summary>
        public async Task AddItems(IEnumerable<NotificationItem> items)
        {
            // A null argument leaves the current children untouched; an empty sequence clears them
            // and adds nothing, and the panel's own visibility is not changed either way.
            if (items != null)
            {
                Children.Clear();

                var red = new List<NotificationItem>();
                var yellow = new List<NotificationItem>();
                var other = new List<NotificationItem>();
                foreach (var item in items)
                {
                    switch (item.Color)
                    {
                        case NotificationColor.Red:
                            red.Add(item);
                            break;
                        case NotificationColor.Yellow:
                            yellow.Add(item);
                            break;
                        default:
                            other.Add(item);
                            break;
                    }
                }

                // Example: items [yellow A, red B, red C] produce children B then A; C is dropped
                // because only the first item of each bucket is shown.
                if (red.Count > 0)
                {
                    Children.Add(new NotificationItemView(red[0].Message, red[0].Color, red[0].CloseEnabled, this));
                }
                if (yellow.Count > 0)
                {
                    Children.Add(new NotificationItemView(yellow[0].Message, yellow[0].Color, yellow[0].CloseEnabled, this));
                }
                if (other.Count > 0)
                {
                    Children.Add(new NotificationItemView(other[0].Message, other[0].Color, other[0].CloseEnabled, this));
                }
                
            }
        }
    }
}
