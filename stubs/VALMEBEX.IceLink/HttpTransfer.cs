// Stands in for the IceLink SDK: HTTP transfers, sent for real through HttpClient.
// CALLSTATS_BASE_URL, when set, sends requests for a *.callstats.io host to the stand-in server instead:
// https://<host>.callstats.io/<path> goes to <CALLSTATS_BASE_URL>/callstats/<host>.callstats.io/<path>.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace VALMEBEX.IceLink
{
	public enum HttpMethod { Get, Post, Put, Delete }

	public class HttpRequestArgs
	{
		public string Url { get; set; }

		public HttpMethod Method { get; set; }

		public string TextContent { get; set; }

		/// <summary>
		/// The timeout in milliseconds.
		/// </summary>
		public int Timeout { get; set; } = 15000;

		public Dictionary<string, string> Headers { get; private set; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
	}

	public class HttpResponseArgs
	{
		public int StatusCode { get; set; }

		public string TextContent { get; set; }

		public Exception Exception { get; set; }
	}

	public class HttpTransfer
	{
		static readonly HttpClient Client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

		/// <summary>
		/// Sends a text request and waits for the answer; a failure to send comes back in the response's Exception.
		/// </summary>
		public HttpResponseArgs SendText(HttpRequestArgs requestArgs)
		{
			var response = new HttpResponseArgs();
			try
			{
				var request = new HttpRequestMessage(new System.Net.Http.HttpMethod(requestArgs.Method.ToString().ToUpperInvariant()), MapUrl(requestArgs.Url));
				string contentType;
				if (!requestArgs.Headers.TryGetValue("Content-Type", out contentType))
				{
					contentType = "application/json";
				}
				if (requestArgs.TextContent != null)
				{
					request.Content = new StringContent(requestArgs.TextContent, Encoding.UTF8);
					request.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse(contentType);
				}
				foreach (var header in requestArgs.Headers)
				{
					if (!header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
					{
						request.Headers.TryAddWithoutValidation(header.Key, header.Value);
					}
				}
				using (var timeout = new CancellationTokenSource(requestArgs.Timeout))
				using (var answer = Client.SendAsync(request, timeout.Token).GetAwaiter().GetResult())
				{
					response.StatusCode = (int)answer.StatusCode;
					response.TextContent = answer.Content.ReadAsStringAsync().GetAwaiter().GetResult();
				}
			}
			catch (Exception exception)
			{
				response.Exception = exception;
			}
			return response;
		}

		static string MapUrl(string url)
		{
			var baseUrl = Environment.GetEnvironmentVariable("CALLSTATS_BASE_URL");
			var uri = new Uri(url);
			if (string.IsNullOrEmpty(baseUrl) || !uri.Host.EndsWith("callstats.io", StringComparison.OrdinalIgnoreCase))
			{
				return url;
			}
			return baseUrl.TrimEnd('/') + "/callstats/" + uri.Host + uri.PathAndQuery;
		}
	}

	public static class HttpTransferFactory
	{
		public static HttpTransfer GetHttpTransfer()
		{
			return new HttpTransfer();
		}
	}
}
