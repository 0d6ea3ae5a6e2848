using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;

namespace VELREVEL.WealthAdvisor.Shared.Extensions;

public static class HttpClientExtensions
{
    /// <summary>
    /// Replaces any existing Authorization header on every request of this client.
    /// </summary>
    public static void SetBearerToken(this HttpClient httpClient, string token)
    {
        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
    }
    
    public static void SetBaseAddress(this HttpClient httpClient, string address)
    {
        // Trailing slash is needed so relative paths append rather than replace the last segment,
        // e.g. "api/v1" + "x" resolves to "api/x".
        var baseAddress = new Uri(address.EndsWith('/') ? address : address + "/");
        httpClient.BaseAddress = baseAddress;
    }

    /// <summary>
    /// Converts the specified object to an <see cref="HttpContent"/> instance, serializing it as JSON.
    /// Sets the media type to "application/json".
    /// </summary>
    /// <param name="obj">The object to convert to HTTP content.</param>
    /// <return>An <see cref="HttpContent"/> instance containing the JSON representation of the object.</return>
    public static HttpContent GetContentAsJson(this object obj)
    {
        var mediaTypeHeaderValue = new MediaTypeHeaderValue("application/json");

        // Serialization happens when the content is sent, not here.
        var content = JsonContent.Create(obj, mediaTypeHeaderValue);

        return content;
    }
}
