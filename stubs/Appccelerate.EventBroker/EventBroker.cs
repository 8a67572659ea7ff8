// Stand-in for Appccelerate.EventBroker (not served on NuGet): matches [EventPublication] events
// to [EventSubscription] methods by topic string and calls each subscriber through its handler.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Appccelerate.EventBroker.Handlers;

namespace Appccelerate.EventBroker
{
    public interface IEventBroker
    {
        /// <summary>
        /// Only Register is declared here, so an object can never be removed once registered;
        /// Appccelerate's IEventBroker also offers Unregister.
        /// </summary>
        void Register(object item);
    }

    [AttributeUsage(AttributeTargets.Event)]
    public sealed class EventPublicationAttribute : Attribute
    {
        public EventPublicationAttribute(string topic)
        {
            Topic = topic;
        }

        public string Topic { get; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class EventSubscriptionAttribute : Attribute
    {
        public EventSubscriptionAttribute(string topic, Type handlerType)
        {
            Topic = topic;
            HandlerType = handlerType;
        }

        public string Topic { get; }

        public Type HandlerType { get; }
    }

    public class EventBroker : IEventBroker
    {
        private const BindingFlags MEMBERS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private readonly Dictionary<string, List<Subscriber>> mSubscribers = new Dictionary<string, List<Subscriber>>();

        public void Register(object item)
        {
            foreach (EventInfo publication in item.GetType().GetEvents(MEMBERS))
            {
                var attribute = publication.GetCustomAttribute<EventPublicationAttribute>();
                if (attribute != null)
                {
                    // Publishers raise their events without a null check, so every publication is
                    // hooked whether or not the topic has subscribers yet.
                    var relay = new Relay(this, attribute.Topic);
                    publication.AddEventHandler(item, Delegate.CreateDelegate(publication.EventHandlerType, relay, typeof(Relay).GetMethod(nameof(Relay.Fire))));
                }
            }

            foreach (MethodInfo method in item.GetType().GetMethods(MEMBERS))
            {
                var attribute = method.GetCustomAttribute<EventSubscriptionAttribute>();
                if (attribute != null)
                {
                    lock (mSubscribers)
                    {
                        if (!mSubscribers.TryGetValue(attribute.Topic, out var subscribers))
                        {
                            subscribers = mSubscribers[attribute.Topic] = new List<Subscriber>();
                        }
                        subscribers.Add(new Subscriber(item, method, (IHandler)Activator.CreateInstance(attribute.HandlerType)));
                    }
                }
            }
        }

        private void Fire(string topic, object sender, EventArgs e)
        {
            Subscriber[] subscribers;
            lock (mSubscribers)
            {
                subscribers = mSubscribers.TryGetValue(topic, out var list) ? list.ToArray() : new Subscriber[0];
            }

            foreach (var subscriber in subscribers)
            {
                subscriber.Handler.Handle(subscriber.Context, subscriber.ThreadId, () => subscriber.Invoke(sender, e));
            }
        }

        private sealed class Relay
        {
            private readonly EventBroker mBroker;
            private readonly string mTopic;

            internal Relay(EventBroker broker, string topic)
            {
                mBroker = broker;
                mTopic = topic;
            }

            public void Fire(object sender, EventArgs e)
            {
                mBroker.Fire(mTopic, sender, e);
            }
        }

        private sealed class Subscriber
        {
            /// <summary>
            /// Holds the subscriber by a strong reference, so a registered object lives as long as
            /// the broker; Appccelerate's broker keeps publishers and subscribers through weak
            /// references.
            /// </summary>
            private readonly object mTarget;
            private readonly MethodInfo mMethod;

            internal Subscriber(object target, MethodInfo method, IHandler handler)
            {
                mTarget = target;
                mMethod = method;
                Handler = handler;
                // The thread that registers is the one OnUserInterface handlers run on.
                Context = SynchronizationContext.Current;
                ThreadId = Thread.CurrentThread.ManagedThreadId;
            }

            internal IHandler Handler { get; }

            internal SynchronizationContext Context { get; }

            internal int ThreadId { get; }

            internal void Invoke(object sender, EventArgs e)
            {
                try
                {
                    mMethod.Invoke(mTarget, mMethod.GetParameters().Length == 0 ? null : new[] { sender, e });
                }
                catch (TargetInvocationException exc)
                {
                    ExceptionDispatchInfo.Capture(exc.InnerException).Throw();
                }
            }
        }
    }
}

namespace Appccelerate.EventBroker.Handlers
{
    public interface IHandler
    {
        void Handle(SynchronizationContext context, int threadId, Action call);
    }

    /// <summary>
    /// Runs the subscriber synchronously on the thread that registered it.
    /// </summary>
    public class OnUserInterface : IHandler
    {
        public void Handle(SynchronizationContext context, int threadId, Action call)
        {
            if (context == null || Thread.CurrentThread.ManagedThreadId == threadId)
            {
                call();
            }
            else
            {
                context.Send(_ => call(), null);
            }
        }
    }

    /// <summary>
    /// Queues the subscriber on the thread that registered it and returns at once.
    /// </summary>
    public class OnUserInterfaceAsync : IHandler
    {
        public void Handle(SynchronizationContext context, int threadId, Action call)
        {
            if (context == null)
            {
                call();
            }
            else
            {
                context.Post(_ => call(), null);
            }
        }
    }
}

namespace Appccelerate.EventBroker.Events
{
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}
