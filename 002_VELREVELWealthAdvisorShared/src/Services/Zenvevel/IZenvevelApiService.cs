/*
 * Sends a request identified by user, service and method with optional parameters, and opens a
 * file stream from a URL.
 */
namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel;

public interface IZenvevelApiService
{
    Task<HttpResponseMessage> SendRequestAsync(string username, string service, string method,
        Dictionary<string, object>? parameters = null);

    Task<Stream> GetFileStreamAsync(string url);
}
