/*
 * Hooks an Entry's TextChanged event and, only when the sender is a CustomEntry, rewrites its
 * text: hyphens and certain non-digit characters are removed, and in a focused currency field any
 * result longer than 10 characters is rejected by restoring the previous text.
 */
namespace Member.NativeApp.Behaviors
{
    using System.Text.RegularExpressions;
    using Member.NativeApp.Views.Controls;
    using Xamarin.Forms;

    /// <summary>
    /// Currency behavior.
    /// </summary>
    public class CurrencyBehavior : Behavior<Entry>
    {
        /// <summary>
        /// Raises the attached to event.
        /// </summary>
        /// <param name="entry">Entry.</param>
        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        /// <summary>
        /// Raises the detaching from event.
        /// </summary>
        /// <param name="entry">Entry.</param>
        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        private static void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender != null && !string.IsNullOrEmpty(e.NewTextValue))
            {
                // Hyphens go first, then every non-digit followed by a period is removed as a
                // pair; for example, "-1a.5" becomes "1a.5" and then "15".
                var newValue = Regex.Replace(e.NewTextValue.Replace("-", string.Empty), @"\D\.", string.Empty);
                if (sender is CustomEntry)
                {
                    var entry = (CustomEntry)sender;
                    // Text that is 11 or more characters long falls back to the text from before
                    // this keystroke.
                    if (entry.IsCurrency && entry.IsFocused && newValue.Length > 10)
                    {
                        newValue = e.OldTextValue;
                    }

                    // Unsubscribing while Text is set stops this handler from running again on its
                    // own change.
                    entry.TextChanged -= OnEntryTextChanged;
                    entry.Text = newValue;
                    entry.TextChanged += OnEntryTextChanged;
                }
            }
        }
    }
}
