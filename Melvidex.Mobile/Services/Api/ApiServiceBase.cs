/*
 * Shared base for the API services. It holds an HTTP client and the current user, and wraps each
 * GET, POST, PUT and DELETE so subclasses pass only a URL and payload while the user is forwarded
 * with every call. Serialize builds the JSON strings that the Post and Put payloads expect. The
 * helpers return the client's tasks directly without awaiting them, so results and faults are the
 * client's, unchanged.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Http;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.Messages;
using WelneRa.Api.Contract.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Melvidex.Mobile.Services.Api
{
    public abstract class ApiServiceBase
    {
        private readonly IMelvidexHttpClient _melvidexHttpClient;
        private readonly ICurrentUser _currentUser;

        /// <summary>
        /// Both arguments are stored as given, with no null check. A null client only fails when a
        /// helper is first called.
        /// </summary>
        protected ApiServiceBase(IMelvidexHttpClient melvidexHttpClient, ICurrentUser currentUser)
        {
            _currentUser = currentUser;
            _melvidexHttpClient = melvidexHttpClient;
        }

        /// <summary>
        /// Public, so code holding a service can reach the same client and user that its requests
        /// use.
        /// </summary>
        public IMelvidexHttpClient HttpClient => _melvidexHttpClient;
        public ICurrentUser CurrentUser => _currentUser;

        #region Helper methods
        protected Task<ApiResult<string>> GetString(string url)
        {
            return HttpClient.GetString(url, CurrentUser);
        }
        protected Task<ApiResult<T>> Get<T>(string url) where T : class
        {
            return HttpClient.Get<T>(url, CurrentUser);
        }
        protected Task<ApiResult<Boolean>> Get(string url)
        {
            return HttpClient.Get(url, CurrentUser);
        }
        protected Task<ApiResult<IEnumerable<T>>> GetList<T>(string url) where T : class
        {
            return HttpClient.GetList<T>(url, CurrentUser);
        }


        protected Task<ApiResult> Post(string url, string payload)
        {
            return HttpClient.Post(url, payload, CurrentUser);
        }
        
        /// <summary>
        /// The bytes go to the client as they are; unlike Post and Put, nothing here is
        /// JSON-serialized.
        /// </summary>
        protected Task<ApiResult> PostMultimedia(string url, byte[] mediaContent)
        {
            return HttpClient.PostMultimedia(url, mediaContent, CurrentUser);
        }
        protected Task<ApiResult<T>> Post<T>(string url, string payload)
        {
            return HttpClient.Post<T>(url, payload, CurrentUser);
        }




        protected Task<ApiResult> Put(string url, string payload)
        {
            return HttpClient.Put(url, payload, CurrentUser);
        }




        protected Task<ApiResult> Delete(string url)
        {
            return HttpClient.Delete(url, CurrentUser);
        }



        /// <summary>
        /// Property names are camel-cased, so a property ConversationId is written as
        /// "conversationId". Guids are written as JSON strings, so a Guid array becomes an array of
        /// quoted ids. The subclass endpoints depend on this format.
        /// </summary>
        protected string Serialize(object objectToBeSerialized)
        {
            string s = JsonConvert.SerializeObject(
                    objectToBeSerialized, new JsonSerializerSettings
                    {
                        ContractResolver = new CamelCasePropertyNamesContractResolver()
                    }
                );
            return s;
        }
        #endregion
    }
}
