/*
 * Requests access tokens by posting a form-encoded grant to api/login, relative to the base
 * address set through SetServerUrl. LogIn uses the password grant and RefreshCredential uses the
 * refresh_token grant. Both build the client and headers inside the delegate passed to
 * CallApiService<LoginModel>. Errors there, including the empty base address used before
 * SetServerUrl is called, therefore come back as a failed ApiResult rather than an exception. A
 * success body is deserialized into LoginModel.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Melvidex.Mobile.Services.Http
{
    using Contracts;
    using Contracts.Http;
    using Models.Exceptions;
    using Models;
    using Models.Security;
    using Plugin.DeviceInfo;
    using Xamarin.Forms;

    public class AuthenticationApiHttpClient : BaseHttpClient, Contracts.Http.IAuthenticationApiHttpClient
    {
        public AuthenticationApiHttpClient(IHttpClientFactory httpClientFactory, ILogService logger) : base(httpClientFactory, logger)
        {
        }

        /// <summary>
        /// Must be called before LogIn or RefreshCredential, because the base address starts empty.
        /// </summary>
        public void SetServerUrl(string serverUrl)
        {
            BaseAddress = serverUrl;
        }

        public async Task<ApiResult<LoginModel>> LogIn(string username, string password)
        {
            return await CallApiService<LoginModel>(() => {
                var httpClient = CreateHttpClient(60000);
                SetHeaders(httpClient);

                // Each value is URL-encoded so an '&' or '=' inside it cannot split the form
                // fields; a password of a&b is sent as a%26b.
                string authorizationPayload = $"grant_type=password&username={WebUtility.UrlEncode(username)}&password={WebUtility.UrlEncode(password)}";

                return CallLogIn(httpClient, authorizationPayload);
            }, "CallApiService<LoginModel>");
        }

        private async Task<HttpResponseMessage> CallLogIn(HttpClient httpClient, string authorizationPayload) 
        {
            return await httpClient.PostAsync("api/login", new StringContent(authorizationPayload));
        }

        public async Task<ApiResult<LoginModel>> RefreshCredential(string refreshToken)
        {
            using (_logger.TrackTime("Time to Get New Refresh Token", false, null))
            {
                try
                {
                    ApiResult<LoginModel> result = await CallApiService<LoginModel>(() => {
                        var httpClient = CreateHttpClient(60000);
                        SetHeaders(httpClient);

                        string authorizationPayload = $"grant_type=refresh_token&refresh_token={WebUtility.UrlEncode(refreshToken)}";

                        _logger.LogInfo($"RefreshCredential()");
                        _logger.LogDebug("Calling refresh token endpoint.");

                        return CallLogIn(httpClient, authorizationPayload);
                    }, "CallApiService<LoginModel>");

                    // A timeout is only logged; the result is returned unchanged either way.
                    if (result.Exception is HttpTimedOutException) 
                    {
                        _logger.LogWarning($"RefreshCredential(): Timed out occured");
                    }

                    return result;
                }
                catch (TaskCanceledException e)
                {
                    _logger.LogError($"RefreshCredential: (TaskCanceledException): {e} Inner: {e.InnerException}");
                    // Cancellations that escape CallApiService end here as an ApiResult with no
                    // fields set.
                    return new ApiResult<LoginModel>();
                }
            }
        }

        private void SetHeaders(HttpClient httpClient)
        {
            string deviceInfo = $"{CrossDeviceInfo.Current.Platform} {CrossDeviceInfo.Current.Model} {CrossDeviceInfo.Current.Version}";

            // The factory may hand back a shared client, so the headers are cleared and rewritten
            // on every call rather than added once.
            httpClient.DefaultRequestHeaders.Clear();
            httpClient.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", deviceInfo);
            httpClient.DefaultRequestHeaders.TryAddWithoutValidation("DeviceId", DependencyService.Get<IUniqueDeviceId>().UniqueDeviceId);
            httpClient.DefaultRequestHeaders.Authorization = null; //Must clear credentials out of headers becuase some server configurations will cause a 500 error
        }
    }
}
