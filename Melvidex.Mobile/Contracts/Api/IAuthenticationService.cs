/*
 * Declares a single asynchronous login that takes a username and password and returns a LoginModel
 * wrapped in an ApiResult.
 */
using System.Threading.Tasks;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.Security;

namespace Melvidex.Mobile.Contracts.Api
{
    public interface IAuthenticationService
    {
        Task<ApiResult<LoginModel>> AuthenticateAsync(string username, string password);
    }
}
