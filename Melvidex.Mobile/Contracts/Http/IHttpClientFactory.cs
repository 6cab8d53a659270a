/*
 * Declares a factory that builds HttpClient instances for a base address and timeout.
 */
using System;
using Melvidex.Mobile.Contracts.Http;

namespace Melvidex.Mobile.Contracts.Http
{
    public interface IHttpClientFactory
    {
        System.Net.Http.HttpClient Create(string baseAddress, TimeSpan timeout);

        /// <summary>
        /// Dispose is declared here directly, not inherited from IDisposable.
        /// </summary>
        void Dispose();
    }
}
