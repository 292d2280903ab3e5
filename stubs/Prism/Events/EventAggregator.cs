// Stand-in for Prism (Prism.Core): Prism.Events, the event aggregator and its publish/subscribe events.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace Prism.Events
{
    /// <summary>
    /// The thread a subscriber is called on.
    /// </summary>
    public enum ThreadOption
    {
        /// <summary>Called on the thread that publishes.</summary>
        PublisherThread,

        /// <summary>Posted to the UI thread's synchronization context when there is one, else called directly.</summary>
        UIThread
    }

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    /// <summary>
    /// Hands out one instance of each event type. The synchronization context current when the
    /// aggregator is built (the WPF dispatcher's, when built on the UI thread) is the one
    /// UIThread subscriptions are posted to; without one they are called directly.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();
        private readonly SynchronizationContext _uiContext = SynchronizationContext.Current;

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out var existing))
                {
                    existing = new TEventType { SynchronizationContext = _uiContext };
                    _events.Add(typeof(TEventType), existing);
                }

                return (TEventType)existing;
            }
        }
    }

    /// <summary>
    /// Identifies one subscription, for unsubscribing by token.
    /// </summary>
    public sealed class SubscriptionToken
    {
        internal SubscriptionToken()
        {
        }
    }

    /// <summary>
    /// Keeps the subscriptions of one event and calls them on the thread each asked for.
    /// </summary>
    public abstract class EventBase
    {
        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        public SynchronizationContext SynchronizationContext { get; set; }

        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => s.Token == token);
            }
        }

        internal SubscriptionToken AddSubscription(Delegate action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Delegate filter)
        {
            var subscription = new Subscription(action, threadOption, keepSubscriberReferenceAlive, filter);
            lock (_subscriptions)
            {
                _subscriptions.Add(subscription);
            }

            return subscription.Token;
        }

        internal void RemoveSubscription(Delegate action)
        {
            lock (_subscriptions)
            {
                var index = _subscriptions.FindIndex(s => s.Action.Matches(action));
                if (index >= 0)
                {
                    _subscriptions.RemoveAt(index);
                }
            }
        }

        internal bool ContainsSubscription(Delegate action)
        {
            lock (_subscriptions)
            {
                return _subscriptions.Exists(s => s.Action.Matches(action));
            }
        }

        /// <summary>
        /// Calls every live subscriber whose filter lets the payload through; subscribers whose
        /// target has been collected are dropped.
        /// </summary>
        internal void PublishCore(Action<Delegate> invoke, Func<Delegate, bool> passesFilter)
        {
            Subscription[] subscriptions;
            lock (_subscriptions)
            {
                subscriptions = _subscriptions.ToArray();
            }

            foreach (var subscription in subscriptions)
            {
                var action = subscription.Action.Get();
                Delegate filter = null;
                if (action == null || (subscription.Filter != null && (filter = subscription.Filter.Get()) == null))
                {
                    lock (_subscriptions)
                    {
                        _subscriptions.Remove(subscription);
                    }

                    continue;
                }

                if (filter != null && !passesFilter(filter))
                {
                    continue;
                }

                var context = SynchronizationContext;
                if (subscription.ThreadOption == ThreadOption.UIThread && context != null)
                {
                    context.Post(_ => invoke(action), null);
                }
                else
                {
                    invoke(action);
                }
            }
        }

        private sealed class Subscription
        {
            public Subscription(Delegate action, ThreadOption threadOption, bool keepAlive, Delegate filter)
            {
                Action = new DelegateReference(action, keepAlive);
                Filter = filter == null ? null : new DelegateReference(filter, keepAlive);
                ThreadOption = threadOption;
            }

            public SubscriptionToken Token { get; } = new SubscriptionToken();

            public DelegateReference Action { get; }

            public DelegateReference Filter { get; }

            public ThreadOption ThreadOption { get; }
        }

        /// <summary>
        /// Holds a delegate strongly, or only weakly to its target so the subscription does not
        /// keep the subscriber alive. Static methods are always held strongly.
        /// </summary>
        private sealed class DelegateReference
        {
            private readonly Delegate _strong;
            private readonly WeakReference _target;
            private readonly MethodInfo _method;
            private readonly Type _delegateType;

            public DelegateReference(Delegate @delegate, bool keepAlive)
            {
                if (keepAlive || @delegate.Target == null)
                {
                    _strong = @delegate;
                    return;
                }

                _target = new WeakReference(@delegate.Target);
                _method = @delegate.Method;
                _delegateType = @delegate.GetType();
            }

            public Delegate Get()
            {
                if (_strong != null)
                {
                    return _strong;
                }

                var target = _target.Target;
                return target == null ? null : Delegate.CreateDelegate(_delegateType, target, _method);
            }

            public bool Matches(Delegate other)
            {
                if (_strong != null)
                {
                    return _strong.Equals(other);
                }

                return ReferenceEquals(_target.Target, other.Target) && _method.Equals(other.Method);
            }
        }
    }

    /// <summary>
    /// An event without payload.
    /// </summary>
    public class PubSubEvent : EventBase
    {
        public SubscriptionToken Subscribe(Action action, ThreadOption threadOption = ThreadOption.PublisherThread, bool keepSubscriberReferenceAlive = false)
        {
            return AddSubscription(action, threadOption, keepSubscriberReferenceAlive, null);
        }

        public virtual void Unsubscribe(Action subscriber)
        {
            RemoveSubscription(subscriber);
        }

        public virtual bool Contains(Action subscriber)
        {
            return ContainsSubscription(subscriber);
        }

        public virtual void Publish()
        {
            PublishCore(action => ((Action)action)(), null);
        }
    }

    /// <summary>
    /// An event carrying a payload of type <typeparamref name="TPayload"/>.
    /// </summary>
    public class PubSubEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption = ThreadOption.PublisherThread, bool keepSubscriberReferenceAlive = false, Predicate<TPayload> filter = null)
        {
            return AddSubscription(action, threadOption, keepSubscriberReferenceAlive, filter);
        }

        public virtual void Unsubscribe(Action<TPayload> subscriber)
        {
            RemoveSubscription(subscriber);
        }

        public virtual void Publish(TPayload payload)
        {
            PublishCore(action => ((Action<TPayload>)action)(payload), filter => ((Predicate<TPayload>)filter)(payload));
        }
    }
}
