/*
 * Checks connectivity by sending a GET request and comparing the response status. The product
 * server's status URL must answer 200 OK, and the Google check URL must answer 204 No Content.
 * Failures are returned as the Exception rather than thrown, and null means the URL is reachable.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Melvidex.Mobile.Contracts;

namespace Melvidex.Mobile.Services
{
    public static class ReachabilityService
    {
        public static async Task<Exception> HeartbeatMelvidex(IUrlService urlService)
        {
            return await CanReachUrlCore(urlService.MelvidexServerStatusUrl, HttpStatusCode.OK);
        }

        public static async Task<Exception> HeartbeatGoogle()
        {
            return await CanReachUrlCore(UrlService.GoogleInternetCheckUrl, HttpStatusCode.NoContent);
        }

        public static async Task<Exception> CanReachUrlCore(string url, HttpStatusCode statusCode)
        {
            // Each check uses its own HttpClient with a 15-second limit. A timeout surfaces as an
            // exception that the catch below returns.
            using (var client = new HttpClient { Timeout = TimeSpan.FromMilliseconds(15000) })
            {
                try
                {
                    var result = await client.GetAsync(url);
                    if (result == null) throw new Exception("CanReachUrlCore() Result == null");

                    if (result.StatusCode != statusCode)
                        throw new Exception($"CanReachUrlCore() result.StatusCode ({result.StatusCode}) != {statusCode}");

                    return null; // no exception = reachable
                }
                catch (Exception ex)
                {
                    // Timeouts, network errors and status mismatches all end here, so callers must
                    // check the result for null.
                    return ex;
                }
            }
        }
    }
}
