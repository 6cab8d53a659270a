/*
 * Declares one handler, OnCloseButtonPressed, which takes no arguments and returns nothing.
 */
namespace Melvidex.Mobile.Contracts
{
	public interface IOverrideBackBarButton
	{ 
		void OnCloseButtonPressed();
	}
}
