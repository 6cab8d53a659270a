/*
 * Declares two asynchronous loads: user info, whose success comes back as a bool, and user
 * preferences.
 */
using System.Threading.Tasks;

namespace Melvidex.Mobile.Contracts
{
	public interface ICurrentUserManager
	{
		Task<bool> GetUserInfo();
		Task GetUserPreferences();
	}
}
