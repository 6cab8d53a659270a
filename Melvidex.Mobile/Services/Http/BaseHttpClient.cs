/*
 * Gives the service clients a common way to run one HTTP call and turn its outcome into an
 * ApiResult instead of an exception. A subclass sets BaseAddress, builds clients through
 * CreateHttpClient, and passes the request as a delegate to one of three wrappers. CallApiService
 * reports only success, CallApiServiceString also returns the raw body, and CallApiService<T>
 * deserializes the body as JSON. All three read the body and treat a non-success status as an
 * Exception holding that body. They also log and capture any thrown exception.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Melvidex.Mobile.Services.Http
{
    using Contracts;
    using Contracts.Http;
    using Models;
    using Models.Exceptions;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Serialization;

    public abstract class BaseHttpClient : IBaseHttpClient
    {
        protected readonly ILogService _logger;
        private readonly IHttpClientFactory _httpClientFactory;

        /// <summary>
        /// Starts empty, and the factory receives this value unchanged on every CreateHttpClient
        /// call.
        /// </summary>
        private string _baseAddress = "";
        public string BaseAddress {
            get => _baseAddress;
            // Only subclasses can change the address, for example through SetServerUrl or a
            // constructor.
            protected set {
                _baseAddress = value;
            }
        }

        protected BaseHttpClient(IHttpClientFactory httpClientFactory, ILogService logger)
        {
            _httpClientFactory = httpClientFactory;
            _logger = logger;
        }

        /// <summary>
        /// The timeout is converted to a TimeSpan, so 60000 becomes 60 seconds. For the addresses
        /// the factory shares, only the first call's timeout takes effect.
        /// </summary>
        internal HttpClient CreateHttpClient(int timeoutInMilliseconds = 60000)
        {
            return _httpClientFactory.Create(_baseAddress,TimeSpan.FromMilliseconds(timeoutInMilliseconds));
        }

        protected async Task<ApiResult> CallApiService(Func<Task<HttpResponseMessage>> caller, string logInfo)
        {
            try
            {
                // The delegate runs inside the try, so errors while building the client or request
                // are caught as well as send failures.
                HttpResponseMessage response = await caller.Invoke();

                // The body is read before the status check so a failure response's text becomes
                // the Exception message, while StatusCode keeps the HTTP code.
                string message = await response.Content.ReadAsStringAsync();

                if (response.IsSuccessStatusCode)
                {
                    return new ApiResult() { Result = true, StatusCode = response.StatusCode };
                }

                return new ApiResult() { Exception = new Exception(message), StatusCode = response.StatusCode };
            }
            catch(TaskCanceledException taskCanceled)
            {
                _logger.LogWarning($"CallApiService() TaskCanceledException {logInfo}, {taskCanceled} Inner: {taskCanceled.InnerException}");
                // Only the inner exception is kept. If the cancellation has none, the result
                // carries neither an exception nor a status code.
                return new ApiResult() { Exception = taskCanceled.InnerException };
            }
            catch (AggregateException aggregateEx)
            {
                _logger.LogWarning($"CallApiService() AggregateException {logInfo}, {aggregateEx} Inner: {aggregateEx.InnerException}");
                // InnerException yields only the first wrapped exception.
                return new ApiResult() { Exception = aggregateEx.InnerException };
            }
            catch (Exception e)
            {
                _logger.LogWarning($"CallApiService() Exception. {logInfo}, {e} Inner: {e.InnerException}");
                return new ApiResult() { Exception = e };
            }
        }

        protected async Task<ApiResult<string>> CallApiServiceString(Func<Task<HttpResponseMessage>> caller, string logInfo)
        {
            try
            {
                HttpResponseMessage response = await caller.Invoke();
                string responseContent = await response.Content.ReadAsStringAsync();

                if (response.IsSuccessStatusCode)
                {
                    // Data is the body text as received, with no parsing.
                    return new ApiResult<string>() { Result = true, Data = responseContent, StatusCode = response.StatusCode };
                }

                return new ApiResult<string>() { Exception = new Exception(responseContent), StatusCode = response.StatusCode };
            }
            catch (TaskCanceledException taskCanceled)
            {
                _logger.LogWarning($"CallApiServiceString() TaskCanceledException {logInfo}, {taskCanceled} Inner: {taskCanceled.InnerException}");
                return new ApiResult<string>() { Exception = taskCanceled.InnerException };
            }
            catch (AggregateException aggregateEx)
            {
                _logger.LogWarning($"CallApiServiceString() AggregateException {logInfo}, {aggregateEx} Inner: {aggregateEx.InnerException}");
                return new ApiResult<string>() { Exception = aggregateEx.InnerException };
            }
            catch (Exception e)
            {
                _logger.LogWarning($"CallApiServiceString() Exception. {logInfo}, {e} Inner: {e.InnerException}");
                return new ApiResult<string>() { Exception = e };
            }
        }

        protected async Task<ApiResult<T>> CallApiService<T>(Func<Task<HttpResponseMessage>> caller, string logInfo)
        {
            try
            {
                HttpResponseMessage response = await caller.Invoke();
                string responseContent = await response.Content.ReadAsStringAsync();

                if (response.IsSuccessStatusCode)
                {
                    // Property names are matched in camelCase and MelvidexApiAbstractTypeConverter
                    // takes part in conversion. A JSON error here is caught below, giving a result
                    // with the exception but no status code.
                    T data = JsonConvert.DeserializeObject<T>(responseContent, new JsonSerializerSettings() {
                        ContractResolver = new CamelCasePropertyNamesContractResolver(),
                        Converters = new List<JsonConverter>() { new MelvidexApiAbstractTypeConverter() }
                    });

                    return new ApiResult<T>() { Result = true, Data = data, StatusCode = response.StatusCode };
                }

                // Data is not set on failure.
                return new ApiResult<T>() { Exception = new Exception(responseContent), StatusCode = response.StatusCode };
            }
            catch (TaskCanceledException taskCanceled)
            {
                _logger.LogWarning($"CallApiService<T>() TaskCanceledException {logInfo}, {taskCanceled} Inner: {taskCanceled.InnerException}");
                return new ApiResult<T>() { Exception = taskCanceled.InnerException };
            }
            catch (AggregateException aggregateEx)
            {
                _logger.LogWarning($"CallApiService<T>() AggregateException {logInfo}, {aggregateEx} Inner: {aggregateEx.InnerException}");
                return new ApiResult<T>() { Exception = aggregateEx.InnerException };
            }
            catch (Exception e)
            {
                _logger.LogWarning($"CallApiService<T>() Exception. {logInfo}, {e} Inner: {e.InnerException}");
                return new ApiResult<T>() { Exception = e };
            }
        }
    }
}
