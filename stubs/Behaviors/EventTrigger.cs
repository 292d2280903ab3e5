// Stand-in for Microsoft.Xaml.Behaviors.Wpf (EventTrigger): fires its actions when the element it
// is attached to raises the event named by EventName (Loaded unless set), passing the event's
// arguments.
using System;
using System.Linq;
using Expression = System.Linq.Expressions.Expression;
using System.Reflection;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    public class EventTrigger : TriggerBase
    {
        public static readonly DependencyProperty EventNameProperty = DependencyProperty.Register(
            nameof(EventName), typeof(string), typeof(EventTrigger), new FrameworkPropertyMetadata("Loaded", OnEventNameChanged));

        private static readonly MethodInfo OnEventMethod = typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.Instance | BindingFlags.NonPublic);

        private EventInfo _event;

        private Delegate _handler;

        public EventTrigger()
        {
        }

        public EventTrigger(string eventName)
        {
            EventName = eventName;
        }

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            Subscribe(EventName);
        }

        protected override void OnDetaching()
        {
            Unsubscribe();
            base.OnDetaching();
        }

        private static void OnEventNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var trigger = (EventTrigger)d;
            if (trigger.AssociatedObject != null)
            {
                trigger.Unsubscribe();
                trigger.Subscribe((string)e.NewValue);
            }
        }

        /// <summary>
        /// Hooks a handler of the event's own delegate type, built to call OnEvent, so any event
        /// signature (sender, arguments) can be listened to.
        /// </summary>
        private void Subscribe(string eventName)
        {
            if (AssociatedObject == null || string.IsNullOrEmpty(eventName))
            {
                return;
            }
            // The event is looked up on the attached element itself. The library's trigger can
            // instead listen on another object, set by SourceObject or SourceName, and this stub
            // has neither.
            var eventInfo = AssociatedObject.GetType().GetEvent(eventName);
            if (eventInfo == null)
            {
                throw new ArgumentException($"{AssociatedObject.GetType().Name} has no event named {eventName}.");
            }
            // Any delegate signature is accepted. The second parameter, if there is one, is passed
            // on as the argument; otherwise null is passed. The library throws ArgumentException
            // for handler types that are not (sender, EventArgs-derived).
            var parameters = eventInfo.EventHandlerType.GetMethod("Invoke").GetParameters()
                .Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            var args = parameters.Length > 1 ? (Expression)Expression.Convert(parameters[1], typeof(object)) : Expression.Constant(null);
            var call = Expression.Call(Expression.Constant(this), OnEventMethod, args);
            _handler = Expression.Lambda(eventInfo.EventHandlerType, call, parameters).Compile();
            _event = eventInfo;
            _event.AddEventHandler(AssociatedObject, _handler);
        }

        private void Unsubscribe()
        {
            if (_event != null && AssociatedObject != null)
            {
                _event.RemoveEventHandler(AssociatedObject, _handler);
            }
            _event = null;
            _handler = null;
        }

        private void OnEvent(object eventArgs)
        {
            InvokeActions(eventArgs);
        }
    }
}
