/*
 * License API client that passes a null authentication client to BaseApiHttpClient. Unlike the
 * handoff, messaging and mass-notification clients, it sets its own base address to
 * UrlService.WelneRaLicenseApiUrl at construction.
 */
using System.Net.Http;
using System.Runtime.CompilerServices;
using Melvidex.Mobile.Contracts.Http;

namespace Melvidex.Mobile.Services.Http
{
    using Contracts;
    using Models.Exceptions;
    using Models;
    using Models.Security;
    using Plugin.DeviceInfo;
    using Xamarin.Forms;

    public class LicenseApiHttpClient : BaseApiHttpClient, ILicenseApiHttpClient
    {
        public LicenseApiHttpClient(IHttpClientFactory httpClientFactory, 
                                    ILogService logger) : base(httpClientFactory, logger, null)
        {
            BaseAddress = UrlService.WelneRaLicenseApiUrl;
        }
    }
}
