/*
 * Downloads a URL's body as a string with WebRequest. It decodes the body with the response's
 * declared character set when one is given, and with the reader's default otherwise. A status
 * other than OK yields an empty string, and the response is closed before returning.
 */
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System;

namespace Melvidex.Mobile.Helpers
{
    public class HTMLHelper
    {
        public static async Task<string> FetchHTML(string urlAddress)
        {
            string fetchedHTML = string.Empty;
            var request = await WebRequest.Create(urlAddress).GetResponseAsync().ConfigureAwait(false);

            // The cast assumes an HTTP or HTTPS address; other schemes produce a different
            // response type, and the cast throws InvalidCastException.
            var response = (HttpWebResponse)request;

            // GetResponseAsync throws WebException for error statuses, so this check only
            // separates OK from other non-error codes such as 204.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                using (Stream receiveStream = response.GetResponseStream())
                {
                    // With no charset, StreamReader falls back to UTF-8 and detects a byte order
                    // mark.
                    if (string.IsNullOrWhiteSpace(response.CharacterSet))
                    {
                        using (StreamReader readStream = new StreamReader(receiveStream))
                        {
                            fetchedHTML = readStream.ReadToEnd();
                        }
                    }
                    else
                    {
                        // Encoding.GetEncoding throws ArgumentException if the server names an
                        // encoding the platform does not know.
                        using (StreamReader readStream = new StreamReader(receiveStream, Encoding.GetEncoding(response.CharacterSet)))
                        {
                            fetchedHTML = readStream.ReadToEnd();
                        }
                    }
                }
            }

            response.Close();

            return fetchedHTML;
        }
    }
}
