/*
 * Adds HttpClient helpers. DeleteAsJsonAsync sends a DELETE whose body is the data serialized with
 * Newtonsoft.Json as UTF-8 JSON. EnableBrowserResponseStreaming tags a request with an option key.
 */
using Newtonsoft.Json;
using System.Net.Http.Json;
using System.Text;

namespace VELREVEL.WealthAdvisor.Client.Extensions
{
	public static class HttpExtensions
	{
		public const string EnableBrowserResponseStreamingKey = "EnableBrowserResponseStreaming";

        public static Task<HttpResponseMessage> DeleteAsJsonAsync<T>(this HttpClient httpClient, string requestUri, T data)
		{
			return httpClient.SendAsync(new HttpRequestMessage(HttpMethod.Delete, requestUri)
			{
				Content = Serialize(data)
			});
		}

		static HttpContent? Serialize(object data) => new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");

		// Another utility method that can be handy
		public static void EnableBrowserResponseStreaming(this HttpRequestMessage request)
		{
			// BrowserStreamingHandler checks only that this key exists, so the new object() value
			// carries no data.
			request.Options.Set(new HttpRequestOptionsKey<object>(EnableBrowserResponseStreamingKey), new object());
		}
	}
}
