using Melvidex.Mobile.Models.Events;

namespace Melvidex.Mobile.Contracts
{
	/// <summary>
	/// TEvent only identifies the event; the payload travels as TResult.
	/// </summary>
	public interface IEventPublisher
	{
		/// <summary>
		///     Publish the specified event with the given payload result.
		/// </summary>
		/// <param name="resultToPublish">The payload to send to the event subscriber.</param>
		void Publish<TEvent, TResult>(TResult resultToPublish)
			where TEvent : MelvidexInternalEvent, new();
	}
}
