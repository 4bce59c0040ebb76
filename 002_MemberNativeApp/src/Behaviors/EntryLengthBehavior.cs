namespace Member.NativeApp.Behaviors
{
    using System;
    using Member.NativeApp.Services;
    using Xamarin.Forms;

    /// <summary>
    /// Entry length behavior.
    /// </summary>
    public class EntryLengthBehavior : Behavior<Entry>
    {
        /// <summary>
        /// With the default of 0, any non-empty text is reverted until MaxLength is set.
        /// </summary>
        private int maxLength = 0;

        /// <summary>
        /// Gets or sets the length of the max.
        /// </summary>
        /// <value>The length of the max.</value>
        public int MaxLength
        {
            get { return this.maxLength; }
            set
            {
                if (this.maxLength == value)
                {
                    return;
                }
                this.maxLength = value;
                // Raised only on an actual change, so bindings are not notified for repeated equal
                // values.
                this.OnPropertyChanged(nameof(this.MaxLength));
            }
        }

        /// <summary>
        /// Raises the attached to event.
        /// </summary>
        /// <param name="bindable">Bindable.</param>
        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += this.OnEntryTextChanged;
        }

        /// <summary>
        /// Raises the detaching from event.
        /// </summary>
        /// <param name="bindable">Bindable.</param>
        protected override void OnDetachingFrom(Entry bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.TextChanged -= this.OnEntryTextChanged;
        }

        /// <summary>
        /// Ons the entry text changed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = (Entry)sender;
                // A null Text throws here; the catch below reports it instead of letting it escape
                // the event.
                if (entry.Text.Length > this.MaxLength)
                {
                    // The handler is detached around the revert so the assignment does not
                    // re-enter it; the text goes back to the value before this keystroke.
                    entry.TextChanged -= this.OnEntryTextChanged;
                    entry.Text = e.OldTextValue;
                    entry.TextChanged += this.OnEntryTextChanged;
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerService.ShowExceptionStackTrace(ex, null);
            }
        }
    }
}
