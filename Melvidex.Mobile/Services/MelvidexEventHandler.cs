/*
 * Routes published values to callbacks registered per event type, where the event type is only a
 * lookup key and the value passed is a separate TResult. SubscribesTo stores a subscriber object
 * with its delegate in a list keyed by the event type, Publish invokes every delegate in that list
 * with the value, and the Unsubscribe overloads drop entries by subscriber reference. All state is
 * the one dictionary, and subscriptions for a type must exist before Publish or the value goes
 * nowhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.Events;

namespace Melvidex.Mobile.Services
{
    public class MelvidexEventHandler : IEventPublisher, IEventSubscriber
    {
        /// <summary>
        /// Keyed by the event class; each list holds at most one entry per subscriber object, and
        /// emptied lists stay in the dictionary.
        /// </summary>
        private readonly Dictionary<Type, List<Subscription>> _subscriptions;
        private readonly ILogService _logger;

        public MelvidexEventHandler(ILogService logger)
        {
            _logger = logger;
            _subscriptions = new Dictionary<Type, List<Subscription>>();
        }

        public void SubscribesTo<TEvent, TResult>(object subscriber, Action<TResult> action)
            where TEvent : MelvidexInternalEvent, new()
        {
            var subscription = new Subscription(subscriber, action);
            if (_subscriptions.ContainsKey(typeof(TEvent)))
            {
                // A second registration by the same subscriber for this event type is ignored,
                // even when it passes a different action, so the first callback stays in force.
                if (_subscriptions[typeof(TEvent)].Any(s => s.Subscriber == subscriber))
                {
                    return;
                }

                _subscriptions[typeof(TEvent)].Add(subscription);
            }
            else
            {
                _subscriptions.Add(typeof(TEvent), new List<Subscription> { subscription });
            }
        }

        public void Publish<TEvent, TResult>(TResult resultToPublish)
            where TEvent : MelvidexInternalEvent, new()
        {
            if (!_subscriptions.ContainsKey(typeof(TEvent)))
            {
                return;
            }

            // Iterating a copy lets a callback subscribe or unsubscribe during publishing without
            // changing the list being enumerated.
            foreach (var subscriber in _subscriptions[typeof(TEvent)].ToList())
            {
                try
                {
                    // The delegate is called late-bound, so a TResult here that does not match the
                    // subscriber's TResult fails at call time and lands in the catch below.
                    subscriber.Action.DynamicInvoke(resultToPublish);
                }
                catch (Exception ex)
                {
                    // A failing callback is only logged, and the loop goes on to the remaining
                    // subscribers.
                    _logger.LogDebug(ex.Message);
                }
            }
        }

        public void Unsubscribe<TEvent>(object subscriber) where TEvent : MelvidexInternalEvent, new()
        {
            if (!_subscriptions.ContainsKey(typeof(TEvent)))
            {
                return;
            }

            _subscriptions[typeof(TEvent)].RemoveAll(x => x.Subscriber == subscriber);
        }

        public void Unsubscribe(object subscriber)
        {
            // RemoveAll changes the lists, not the dictionary's keys, so enumerating Keys here
            // does not break.
            foreach (var eventType in _subscriptions.Keys)
            {
                _subscriptions[eventType].RemoveAll(x => x.Subscriber == subscriber);
            }
        }

        private class Subscription
        {
            /// <summary>
            /// Matched with object reference equality when checking duplicates and unsubscribing.
            /// </summary>
            public object Subscriber { get; private set; }
            public Delegate Action { get; private set; }

            public Subscription(object subscriber, Delegate action)
            {
                Subscriber = subscriber;
                Action = action;
            }
        }
    }
}
