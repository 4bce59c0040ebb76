/*
 * Bridges an element's event to an ICommand through reflection. On attach it copies the element's
 * BindingContext, follows changes to it, looks up the named event, and subscribes a delegate to
 * OnEvent built for that event's handler type. On detach it undoes these steps. EventName is read
 * only at attach time, so it must be set before the behavior is attached. The fields hold one
 * element at a time, so a second attach replaces the stored element, event and handler.
 */
namespace Member.NativeApp.Behaviors
{
    using System;
    using System.Reflection;
    using System.Windows.Input;
    using Xamarin.Forms;

    /// <summary>
    /// Runs Command when the element it is attached to raises the event named by EventName
    /// (Unfocused, Clicked, ...). The command gets CommandParameter when one is set, else the event
    /// arguments. The behavior takes the element's BindingContext, so Command and CommandParameter
    /// can be bound like the element's own properties.
    /// </summary>
    public class EventToCommandBehavior : Behavior<VisualElement>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior), null);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior), null);

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior), null);

        VisualElement associatedObject;
        Delegate handler;
        EventInfo subscribedEvent;

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            associatedObject = bindable;
            // Behaviors do not inherit the element's BindingContext, so it is copied here and
            // refreshed in OnBindingContextChanged; without this, bindings on Command and
            // CommandParameter would have no source.
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnBindingContextChanged;
            // GetRuntimeEvent returns null when the element type has no public event with that
            // name, and the next line then throws, so a misspelled EventName fails at attach time.
            subscribedEvent = bindable.GetType().GetRuntimeEvent(EventName);
            // OnEvent takes (object, EventArgs), so CreateDelegate can bind it to any handler type
            // whose arguments derive from EventArgs, such as EventHandler<FocusEventArgs>. The
            // delegate is stored so that the same instance can be removed later.
            handler = typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEvent)).CreateDelegate(subscribedEvent.EventHandlerType, this);
            subscribedEvent.AddEventHandler(bindable, handler);
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            // The stored delegate is needed here; a newly created delegate would not match, and
            // the element would keep calling this behavior.
            subscribedEvent.RemoveEventHandler(bindable, handler);
            bindable.BindingContextChanged -= OnBindingContextChanged;
            BindingContext = null;
            associatedObject = null;
            base.OnDetachingFrom(bindable);
        }

        void OnBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = associatedObject?.BindingContext;
        }

        void OnEvent(object sender, EventArgs eventArgs)
        {
            // A set CommandParameter takes precedence over the event arguments; with no parameter,
            // an Unfocused event passes its FocusEventArgs to both CanExecute and Execute.
            var parameter = CommandParameter ?? eventArgs;
            if (Command != null && Command.CanExecute(parameter))
            {
                Command.Execute(parameter);
            }
        }
    }
}
