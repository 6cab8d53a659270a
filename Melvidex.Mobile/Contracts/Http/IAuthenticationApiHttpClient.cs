/*
 * Declares the authentication client: it points at a server, logs in with credentials, and renews
 * a credential from a refresh token.
 */
using System.Threading.Tasks;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.Security;

namespace Melvidex.Mobile.Contracts.Http
{
    public interface IAuthenticationApiHttpClient : IBaseHttpClient
    {
        /// <summary>
        /// Sets the server before the log-in and refresh calls that follow.
        /// </summary>
        void SetServerUrl(string serverUrl);
        Task<ApiResult<LoginModel>> LogIn(string username, string password);
        Task<ApiResult<LoginModel>> RefreshCredential(string refreshToken);
    }
}
