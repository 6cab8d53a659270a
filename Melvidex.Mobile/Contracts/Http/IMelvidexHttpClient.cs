/*
 * Declares the app's HTTP client. Every request method takes a URL and an ICurrentUser and returns
 * an ApiResult, typed or untyped. Payloads for Post and Put are strings, and media goes up as raw
 * bytes. The server URL is set separately through SetServerUrl.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Melvidex.Mobile.Models;

namespace Melvidex.Mobile.Contracts.Http
{
    public interface IMelvidexHttpClient : IBaseHttpClient
    {
        void SetServerUrl(string serverUrl);
        Task<ApiResult<string>> GetString(string url, ICurrentUser currentUser);
        /// <summary>
        /// Typed Get and GetList require a reference type, but Post&lt;T&gt; has no such
        /// constraint.
        /// </summary>
        Task<ApiResult<T>> Get<T>(string url, ICurrentUser currentUser) where T : class;
        /// <summary>
        /// The non-generic Get reports its result only as a bool inside ApiResult.
        /// </summary>
        Task<ApiResult<bool>> Get(string url, ICurrentUser currentUser);
        Task<ApiResult<IEnumerable<T>>> GetList<T>(string url, ICurrentUser currentUser) where T : class;
        Task<ApiResult> Post(string url, string payload, ICurrentUser currentUser);
        Task<ApiResult<T>> Post<T>(string url, string payload, ICurrentUser currentUser);
        Task<ApiResult> Put(string url, string payload, ICurrentUser currentUser);
        Task<ApiResult> Delete(string url, ICurrentUser currentUser);
        Task<ApiResult> PostMultimedia(string url, byte[] mediaContent, ICurrentUser currentUser);
    }
}
