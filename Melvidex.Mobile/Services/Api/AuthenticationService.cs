/*
 * Logs a user in through the authentication API client, timing the call with the log service. The
 * client's login result is returned unchanged, with no handling of its own.
 */
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Contracts.Http;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.Security;
using System;
using System.Threading.Tasks;

namespace Melvidex.Mobile.Services.Api
{
    public class AuthenticationService : IAuthenticationService
    {
        private readonly ILogService _logger;
        private readonly IAuthenticationApiHttpClient _authenticationApiHttpClient;

        public AuthenticationService(IAuthenticationApiHttpClient authenticationApiHttpClient, ILogService logger)
        {
            _logger = logger;
            _authenticationApiHttpClient = authenticationApiHttpClient;
        }

        public async Task<ApiResult<LoginModel>> AuthenticateAsync(string username, string password)
        {
            // The timer wraps the awaited call, so the measurement covers the whole asynchronous
            // login. It stops when the result returns or the call throws.
            using (_logger.TrackTime("Time to Log In", false, null))
            {
                return await _authenticationApiHttpClient.LogIn(username, password);
            }           
        }
    }
}
