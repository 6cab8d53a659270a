/*
 * Hands out HttpClient instances by matching substrings of the base address. The substrings auth,
 * messaging, license, handoff and massnotification are checked in that order with a case-sensitive
 * match. A matching address gets a shared client from MelvidexHttpInstances. Any other address
 * gets a new client whose handler requests gzip and decompresses gzip responses itself.
 */
using Melvidex.Mobile.Contracts.Http;
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace Melvidex.Mobile.Services.Http
{
    public class HttpClientFactory : MelvidexHttpInstances, IHttpClientFactory
    {
        public HttpClient Create(string baseAddress, TimeSpan timeout)
        {
            // The first match wins, so an address containing both auth and messaging gets the
            // authentication client.
            if (baseAddress.Contains("auth"))
            {
                return AuthenticationSingleton(baseAddress, timeout);
            }

            if (baseAddress.Contains("messaging"))
            {
                return MessagingSingleton(baseAddress, timeout);
            }

            if (baseAddress.Contains("license"))
            {
                return LicenseSingleton(baseAddress, timeout);
            }

            //Handoff Singleton added

            if (baseAddress.Contains("handoff"))
            {
                return HandoffSingleton(baseAddress, timeout);
            }

            if (baseAddress.Contains("massnotification"))
            {
                return MassNotificationSingleton(baseAddress, timeout);
            }

            // Each call builds a new client that the caller owns. Passing true makes disposing the
            // client also dispose its handler.
            return new HttpClient(new HttpGZipClientHandler(), true)
            {
                BaseAddress = new Uri(baseAddress),
                Timeout = timeout
            };
        }

        /// <summary>
        /// Hides the base Dispose; both release the static shared clients, so calling this affects
        /// every factory instance.
        /// </summary>
        public new void Dispose()
        {
            base.Dispose();
        }

        #region GZIP Decomcrption

        public class HttpGZipClientHandler : HttpClientHandler
        {
            protected async override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // Every request advertises gzip, so responses may arrive compressed.
                request.Headers.AcceptEncoding.Add(new StringWithQualityHeaderValue("gzip"));
                var response = await base.SendAsync(request, cancellationToken);
                if (response.Content.Headers.ContentEncoding.Contains("gzip"))
                {
                    // Buffering the whole body gives the stream a known length for
                    // HttpGZipContent.
                    await response.Content.LoadIntoBufferAsync();
                    var content = await response.Content.ReadAsStreamAsync();
                    response.Content = new HttpGZipContent(content);
                }
                return response;
            }

            public override bool SupportsAutomaticDecompression
            {
                get { return true; }
            }
        }

        internal sealed class HttpGZipContent: HttpContent
        {
            readonly GZipStream m_stream;
            public HttpGZipContent(Stream deflatedStream)
            {
                this.m_stream = new GZipStream(deflatedStream, CompressionMode.Decompress);
                // The length reported is that of the compressed buffer, not of the decompressed
                // data.
                this.Headers.ContentLength = m_stream.BaseStream.Length;
            }

            protected override Task SerializeToStreamAsync(Stream stream, TransportContext context)
            {
                return m_stream.CopyToAsync(stream);
            }

            protected override bool TryComputeLength(out long length)
            {
                length = m_stream.BaseStream.Length;
                return true;
            }

            protected override void Dispose(bool disposing)
            {
                // Disposing the GZipStream also disposes the buffered body stream it wraps.
                m_stream.Dispose();
                base.Dispose(disposing);
            }
        }
        #endregion
    }

}
