/*
 * Mass-notification API client with no members of its own. Its constructor forwards the factory,
 * logger and authentication client unchanged to BaseApiHttpClient, so all request handling comes
 * from that base class.
 */
using System.Net.Http;
using System.Runtime.CompilerServices;

namespace Melvidex.Mobile.Services.Http
{
    using Contracts;
    using Contracts.Http;
    using Models.Exceptions;
    using Models;
    using Models.Security;
    using Plugin.DeviceInfo;
    using Xamarin.Forms;

    public class MassNotificationApiHttpClient : BaseApiHttpClient, IMassNotificationApiHttpClient
    {
        public MassNotificationApiHttpClient(IHttpClientFactory httpClientFactory, 
                                    ILogService logger,
                                    IAuthenticationApiHttpClient authenticationApiHttpClient) : base(httpClientFactory, logger, authenticationApiHttpClient)
        {
        }
    }
}
