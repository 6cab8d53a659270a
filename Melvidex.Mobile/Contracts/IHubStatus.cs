/*
 * Declares a read-only hub connection status together with an IsOnline flag.
 */
using Melvidex.Mobile.Models.Enum;

namespace Melvidex.Mobile.Contracts
{
	public interface IHubStatus
	{
		HubConnectionStatus ConnectionStatus { get; }
		bool IsOnline { get; }
	}
}
