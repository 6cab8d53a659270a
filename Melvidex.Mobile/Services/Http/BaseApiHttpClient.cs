/*
 * Sends authenticated or anonymous calls to a configurable API server and returns each outcome as
 * an ApiResult. Each public verb method follows the same sequence: get a client from the base
 * class, apply headers for the current user, open a timing scope named by verb and URL path, and
 * pass a deferred request delegate plus the URL to the base CallApiService helpers. Authentication
 * is optional and depends only on whether an authentication client was injected. Payloads arrive
 * as ready-made JSON strings, and media uploads go out as a single multipart file part.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Melvidex.Mobile.Services.Http
{
    using Contracts;
    using Contracts.Http;
    using Models;
    using Plugin.DeviceInfo;
    using System.Net.Http.Headers;
    using System.Text;
    using System.Collections.Generic;
    using System.Linq;

    public abstract class BaseApiHttpClient : BaseHttpClient, IMelvidexHttpClient
    {
        private readonly IAuthenticationApiHttpClient _authenticationApiHttpClient;
        /// <summary>
        /// True whenever an authentication client was injected; it gates every header added in
        /// SetHeaders.
        /// </summary>
        private bool UsesAuthentication => _authenticationApiHttpClient != null;

        protected BaseApiHttpClient(IHttpClientFactory httpClientFactory, 
                                    ILogService logger,
                                    IAuthenticationApiHttpClient authenticationApiHttpClient) : base(httpClientFactory, logger)
        {
            _authenticationApiHttpClient = authenticationApiHttpClient;
        }

        public void SetServerUrl(string serverUrl)
        {
            BaseAddress = serverUrl;
        }

        private string RemoveQueryString(string url)
        {
            return new UriBuilder(url) { Query = string.Empty }.Path;
        }

        private IDisposable LogTime(string callType, string url)
        {
            string cleanedUrl = RemoveQueryString(url);

            // The returned scope is disposed by the callers' using blocks after the await, so the
            // measured span covers the whole request.
            return _logger.TrackTime("Time for API CALL", false, new Dictionary<string, string>() { { "APIcall", cleanedUrl }, { "callType", callType } });
        }

        public async Task<ApiResult<string>> GetString(string url, ICurrentUser currentUser)
        {
            var httpClient = CreateHttpClient();

            // Headers, including any credential refresh, are applied before the timing scope
            // opens, so refresh time is not counted in the API timing.
            await SetHeaders(httpClient, currentUser);

            using (LogTime("Get", url))
            {
                // The request is passed as a delegate, so it starts only when the base helper
                // invokes it.
                return await CallApiServiceString(() => httpClient.GetAsync(url), url);
            }
        }

        public async Task<ApiResult<T>> Get<T>(string url, ICurrentUser currentUser) where T : class
        {
            var httpClient = CreateHttpClient();

            await SetHeaders(httpClient, currentUser);

            using (LogTime("Get", url))
            {
                return await CallApiService<T>(() => httpClient.GetAsync(url), url);
            }
        }

        public async Task<ApiResult<bool>> Get(string url, ICurrentUser currentUser)
        {
            var httpClient = CreateHttpClient();

            await SetHeaders(httpClient, currentUser);
            
            using (LogTime("Get", url))
            {
                // This overload has no type parameter; the response is read as a bool result.
                return await CallApiService<bool>(() => httpClient.GetAsync(url), url);
            }
        }

        public async Task<ApiResult<IEnumerable<T>>> GetList<T>(string url, ICurrentUser currentUser) where T : class
        {
            var httpClient = CreateHttpClient();

            await SetHeaders(httpClient, currentUser);
            
            using (LogTime("GetList", url))
            {
                return await CallApiService<IEnumerable<T>>(() => httpClient.GetAsync(url), url);
            }
        }

        public async Task<ApiResult> Post(string url, string payload, ICurrentUser currentUser)
        {
            var httpClient = CreateHttpClient();

            await SetHeaders(httpClient, currentUser);

            using (LogTime("Post", url))
            {
                // The payload is sent as-is, so callers must pass already serialised JSON.
                return await CallApiService(() => httpClient.PostAsync(url, GenerateJsonContent(payload)), url);
            }
        }

        public async Task<ApiResult<T>> Post<T>(string url, string payload, ICurrentUser currentUser)
        {
            var httpClient = CreateHttpClient();

            await SetHeaders(httpClient, currentUser);

            using (LogTime("Post<T>", url))
            {
                return await CallApiService<T>(() => httpClient.PostAsync(url, GenerateJsonContent(payload)), url);
            }
        }

        public async Task<ApiResult> Put(string url, string payload, ICurrentUser currentUser)
        {
            var httpClient = CreateHttpClient();

            await SetHeaders(httpClient, currentUser);

            using (LogTime("Put", url))
            {
                return await CallApiService(() => httpClient.PutAsync(url, GenerateJsonContent(payload)), url);
            }
        }

        private StringContent GenerateJsonContent(string payload)
        {
            // Encodes the payload as UTF-8 and sets the content type to application/json.
            var content = new StringContent(payload, Encoding.UTF8, "application/json");
            return content;
        }

        public async Task<ApiResult> Delete(string url, ICurrentUser currentUser)
        {
            var httpClient = CreateHttpClient();

            await SetHeaders(httpClient, currentUser);

            using (LogTime("Delete", url))
            {
                return await CallApiService(() => httpClient.DeleteAsync(url), url);
            }
        }

        public async Task<ApiResult> PostMultimedia(string url, byte[] mediaContent, ICurrentUser currentUser)
        {
            // The multipart content is disposed only after the awaited call returns, so the stream
            // stays open for the whole upload.
            using (var content = new MultipartFormDataContent())
            {
                var httpClient = CreateHttpClient();

                await SetHeaders(httpClient, currentUser);

                FetchTimeFromCurrentTimeZone(currentUser.CurrentTimeZone);

                // The file name and media type are fixed, whatever the bytes actually contain.
                content.Add(CreateFileContent(mediaContent, "image.png", "image/png"));

                using (LogTime("PostMultimedia", url))
                {
                    return await CallApiService(() => httpClient.PostAsync(url, content), url);
                }
            }
        }

        private DateTime FetchTimeFromCurrentTimeZone(string currentTimeZone)
        {
            var utcNow = DateTime.UtcNow;
            TimeZoneInfo localZone = TimeZoneInfo.Local;

            return TimeZoneInfo.ConvertTime(utcNow, localZone);
        }

        private StreamContent CreateFileContent(byte[] mediaContent, string fileName, string contentType)
        {
            // The byte array is wrapped in a memory stream and sent as one form-data part.
            var fileContent = new StreamContent(new System.IO.MemoryStream(mediaContent))
            {
                Headers =
                {
                    ContentDisposition = new ContentDispositionHeaderValue("form-data")
                    {
                        Name = "\"files\"",
                        FileName = "\"" + fileName + "\""
                    },
                    ContentType = new MediaTypeHeaderValue(contentType)
                }
            };

            return fileContent;
        }
        
        private async Task SetHeaders(HttpClient httpClient, ICurrentUser currentUser)
        {
            if (!UsesAuthentication)
            {
                // Without authentication the method returns at once, so the Accept, User-Agent and
                // DeviceId headers are not added either.
                return;
            }
            
            // The refresh is awaited before AccessToken is read, so the bearer header gets the
            // current token.
            await currentUser.RefreshCredentialsIfExpired();
            
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", currentUser.AccessToken);

            // Adds application/json only if it is not already there, so reusing the same client
            // does not build up duplicate Accept entries.
            if (httpClient.DefaultRequestHeaders.Accept.All(media => media.MediaType != "application/json"))
            {
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            }

            string deviceInfo = $"{CrossDeviceInfo.Current.Platform} {CrossDeviceInfo.Current.Model} {CrossDeviceInfo.Current.Version}";

            // TryAddWithoutValidation accepts the free-form platform, model and version string
            // even if it does not match the strict User-Agent product syntax.
            httpClient.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", deviceInfo);
            httpClient.DefaultRequestHeaders.TryAddWithoutValidation("DeviceId", CrossDeviceInfo.Current.Id);
        }
    }
}
