/*
 * Sits in an HttpClient handler pipeline. For requests tagged by EnableBrowserResponseStreaming,
 * it turns on WebAssembly browser response streaming before passing the request on; untagged
 * requests pass through unchanged.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Threading;
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.Components.WebAssembly.Http;
using VELREVEL.WealthAdvisor.Client.Extensions;

namespace VELREVEL.WealthAdvisor.Client.Interop
{
	// Enables browser response streaming for requests that were marked with the streaming option key.
	public class BrowserStreamingHandler : DelegatingHandler
	{
		private readonly ILogger<BrowserStreamingHandler> _logger;

		public BrowserStreamingHandler(ILogger<BrowserStreamingHandler> logger)
		{
			_logger = logger;
		}

		protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
		{
			// Options is cast to its dictionary interface so a bare key lookup works without
			// knowing the stored value's type.
			if (((IDictionary<string, object?>)request.Options).ContainsKey(HttpExtensions.EnableBrowserResponseStreamingKey))
			{
				_logger.LogWarning("Browser response streaming enabled for {httpMethod} {requestUrl}", request.Method
					.ToString().ToUpper(), request.RequestUri);
				request.SetBrowserResponseStreamingEnabled(true);
			}

			return base.SendAsync(request, cancellationToken);
		}
	}
}
