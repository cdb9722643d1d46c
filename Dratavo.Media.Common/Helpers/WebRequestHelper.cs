/*
 * Sends GET and POST requests through one shared HttpClient and returns the response body as a
 * string. GetAsync appends escaped parameters to the URL and PostAsync form-encodes its values.
 * Both go through SendAsync, which rewrites the target, adds headers and handles cookies itself,
 * because the handler's own cookies and redirects are turned off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Dratavo.Media.Common.Helpers
{
	/// <summary>
	/// The app's web requests. StandardHeaders go with every request (a header without a value is
	/// left out). When the environment variable DRATAVO_SERVER is set, every request keeps its path
	/// and query and goes to that server instead; cookies are still kept under the URL asked for.
	/// </summary>
	public static class WebRequestHelper
	{
		public const string SERVER_VARIABLE = "DRATAVO_SERVER";

		public static Dictionary<string, string> StandardHeaders = new Dictionary<string, string>();

		/// <summary>
		/// With cookies off in the handler, each call's CookieContainer is applied by hand.
		/// Redirects are not followed, so the body of a 3xx response is what the caller gets.
		/// </summary>
		private static readonly HttpClient _client = new HttpClient(new HttpClientHandler { UseCookies = false, AllowAutoRedirect = false });

		public static Task<string> GetAsync(string url, Dictionary<string, string> parameters = null, CookieContainer cookies = null)
		{
			if (parameters != null && parameters.Count > 0)
			{
				var query = string.Join("&", parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? string.Empty)));
				// For example, url "a?x=1" with {y: "b c"} becomes "a?x=1&y=b%20c", and a null
				// value is sent as an empty one.
				url += (url.Contains("?") ? "&" : "?") + query;
			}
			return SendAsync(new HttpRequestMessage(HttpMethod.Get, url), cookies);
		}

		public static Task<string> PostAsync(string url, Dictionary<string, string> values, CookieContainer cookies = null)
		{
			var request = new HttpRequestMessage(HttpMethod.Post, url)
			{
				Content = new FormUrlEncodedContent(values ?? new Dictionary<string, string>())
			};
			return SendAsync(request, cookies);
		}

		private static async Task<string> SendAsync(HttpRequestMessage request, CookieContainer cookies)
		{
			var asked = request.RequestUri;
			var server = Environment.GetEnvironmentVariable(SERVER_VARIABLE);
			if (!string.IsNullOrEmpty(server))
				request.RequestUri = new Uri(server.TrimEnd('/') + asked.PathAndQuery);

			KeyValuePair<string, string>[] headers;
			// StandardHeaders is copied under a lock on itself, so code that also locks it can
			// change it while requests are in flight.
			lock (StandardHeaders)
				headers = StandardHeaders.ToArray();
			foreach (var header in headers.Where(h => !string.IsNullOrEmpty(h.Value)))
				request.Headers.TryAddWithoutValidation(header.Key, header.Value);

			if (cookies != null)
			{
				var cookieHeader = cookies.GetCookieHeader(asked);
				if (!string.IsNullOrEmpty(cookieHeader))
					request.Headers.TryAddWithoutValidation("Cookie", cookieHeader);
			}

			using (var response = await _client.SendAsync(request).ConfigureAwait(false))
			{
				if (cookies != null && response.Headers.TryGetValues("Set-Cookie", out var setCookies))
				{
					foreach (var setCookie in setCookies)
						cookies.SetCookies(asked, setCookie);
				}
				return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
			}
		}
	}
}
