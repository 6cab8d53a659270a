/*
 * Lets a page expose which back-button type to show and whether it starts with an override.
 */
using Melvidex.Mobile.Views.CustomRenderers;

namespace Melvidex.Mobile.Contracts
{
	public interface IChangeBackBarButtonIcon
	{
		BackButtonType BackButtonType { get; }
		bool StartsWithOverride { get; }
	}
}
