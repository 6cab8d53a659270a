using System;
using Melvidex.Mobile.Models.Events;

namespace Melvidex.Mobile.Contracts
{
	/// <summary>
	///     Subscribes the subscriber to the specified event.
	/// </summary>
	public interface IEventSubscriber
	{
		/// <summary>
		///     Subscribes the specified subscriber.
		/// </summary>
		/// <typeparam name="TEvent">The event for which to subscribe to.</typeparam>
		/// <typeparam name="TResult">The result type which the event produced.</typeparam>
		/// <param name="subscriber">The subscriber.</param>
		/// <param name="action">The callback to be invoked when the event is published.</param>
		void SubscribesTo<TEvent, TResult>(object subscriber, Action<TResult> action) where TEvent : MelvidexInternalEvent, new();

		/// <summary>
		/// Pass the same subscriber object given to SubscribesTo. This form names one event type;
		/// the next names none.
		/// </summary>
		void Unsubscribe<TEvent>(object subscriber) where TEvent : MelvidexInternalEvent, new();
		void Unsubscribe(object subscriber);
	}
}
