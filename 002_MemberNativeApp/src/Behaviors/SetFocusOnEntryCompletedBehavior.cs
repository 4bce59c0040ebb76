namespace Member.NativeApp.Behaviors
{
    using System;
    using Xamarin.Forms;

    /// <summary>
    /// Using this behavior requires you to bind another [VisualElement]
    /// </summary>
    public class SetFocusOnEntryCompletedBehavior : Behavior<Entry>
    {
        /// <summary>
        /// The target element property.
        /// </summary>
        public static readonly BindableProperty TargetElementProperty = BindableProperty.Create(
            nameof(TargetElement),
            typeof(VisualElement),
            typeof(SetFocusOnEntryCompletedBehavior),
            default(VisualElement));

        /// <summary>
        /// Gets or sets the target element.
        /// </summary>
        /// <value>The target element.</value>
        public VisualElement TargetElement
        {
            // Backed by a bindable property so the next field can be set by binding or reference
            // in XAML.
            get { return (VisualElement)GetValue(TargetElementProperty); }
            set
            {
                // An equal value returns early, so no store and no change notification happen.
                if (object.Equals(TargetElement, value))
                {
                    return;
                }

                SetValue(TargetElementProperty, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Raises the attached to event.
        /// </summary>
        /// <param name="bindable">Bindable.</param>
        protected override void OnAttachedTo(BindableObject bindable)
        {
            base.OnAttachedTo(bindable);
            // Only an Entry gets the Completed hook; any other bindable is attached without it.
            if (bindable is Entry entry)
            {
                entry.Completed += this.Entry_Completed;
            }
        }

        /// <summary>
        /// Raises the detaching from event.
        /// </summary>
        /// <param name="bindable">Bindable.</param>
        protected override void OnDetachingFrom(BindableObject bindable)
        {
            if (bindable is Entry entry)
            {
                // The handler is removed before base detaching so the entry holds no reference to
                // this behavior afterward.
                entry.Completed -= this.Entry_Completed;
            }

            base.OnDetachingFrom(bindable);
        }

        /// <summary>
        /// Entrys the completed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void Entry_Completed(object sender, EventArgs e)
        {
            // With no target bound, completing the entry does nothing.
            TargetElement?.Focus();
        }
    }
}
