/*
 * Turns each public call into a relative route string and passes it to one shared pipeline.
 * GetAsync sends and deserializes a JSON body, and SendAsync sends and discards the response. Both
 * go through SendCoreAsync, which attaches a JSON body when one is given and throws on any
 * non-success status. Path segments pass through Escape, and query strings come from UsersQuery or
 * TenantQuery. The injected HttpClient is the only state, so an instance keeps no per-call data.
 */
using System.Net.Http.Json;
using System.Text.Json;

namespace VELREVEL.WealthAdvisor.Shared.Clients;

/// <summary>
/// Calls the identity server's user API. Every route is relative to the HttpClient's base address,
/// which the client's Program sets to {host}/identityserver-api/. The numbered variants follow
/// the API's two versions: 2 and 4 go to the same route under "v2/", 1 and 3 to the unprefixed
/// one. A non-success status throws HttpRequestException; query parameters are sent only when a
/// value is given.
/// </summary>
public class IdentityServerClient : IIdentityServerClient
{
    private const string V2 = "v2/";

    /// <summary>
    /// Web defaults mean camelCase names on write and case-insensitive matching on read; one static
    /// instance is reused so serializer metadata stays cached across calls.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);

    private readonly HttpClient _httpClient;

    public IdentityServerClient(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    // GET Users?contactId=&username=&id=&id=, POST Users  (2: v2/Users)
    public Task<ICollection<UserDto>> UsersAllAsync(string contactId = default, string username = default, IEnumerable<string> id = default, CancellationToken cancellationToken = default)
        => GetAsync<ICollection<UserDto>>(UsersQuery("", contactId, username, id), cancellationToken);

    public Task<ICollection<UserDto>> UsersAll2Async(string contactId = default, string username = default, IEnumerable<string> id = default, CancellationToken cancellationToken = default)
        => GetAsync<ICollection<UserDto>>(UsersQuery(V2, contactId, username, id), cancellationToken);

    /// <summary>
    /// A null body is replaced by an empty UserDto, so the request always carries a JSON object;
    /// UserDto has no properties, so it is sent as {}.
    /// </summary>
    public Task UsersPOSTAsync(UserDto body = default, CancellationToken cancellationToken = default)
        => SendAsync(HttpMethod.Post, "Users", body ?? new UserDto(), cancellationToken);

    public Task UsersPOST2Async(UserDto body = default, CancellationToken cancellationToken = default)
        => SendAsync(HttpMethod.Post, V2 + "Users", body ?? new UserDto(), cancellationToken);

    // POST Users/{userId}/AccountConfirmation[?tenantId=]  (2 and 4: v2/Users/{userId}/AccountConfirmation[?tenantId=])
    public Task AccountConfirmationAsync(string userId, CancellationToken cancellationToken = default)
        => SendAsync(HttpMethod.Post, $"Users/{Escape(userId)}/AccountConfirmation", null, cancellationToken);

    public Task AccountConfirmation2Async(string userId, CancellationToken cancellationToken = default)
        => SendAsync(HttpMethod.Post, $"{V2}Users/{Escape(userId)}/AccountConfirmation", null, cancellationToken);

    /// <summary>
    /// A null tenantId drops the query entirely, while an empty string still sends ?tenantId= with
    /// no value.
    /// </summary>
    public Task AccountConfirmation3Async(string userId, string tenantId, CancellationToken cancellationToken = default)
        => SendAsync(HttpMethod.Post, $"Users/{Escape(userId)}/AccountConfirmation{TenantQuery(tenantId)}", null, cancellationToken);

    public Task AccountConfirmation4Async(string userId, string tenantId, CancellationToken cancellationToken = default)
        => SendAsync(HttpMethod.Post, $"{V2}Users/{Escape(userId)}/AccountConfirmation{TenantQuery(tenantId)}", null, cancellationToken);

    // PUT / GET Users/{userId}  (2: v2/Users/{userId})
    public Task UsersPUTAsync(string userId, UserDto2 body, CancellationToken cancellationToken = default)
        => SendAsync(HttpMethod.Put, $"Users/{Escape(userId)}", body ?? throw new ArgumentNullException(nameof(body)), cancellationToken);

    /// <summary>
    /// Escape and the null check on body run while the arguments are evaluated. A null userId or
    /// body therefore throws ArgumentNullException from this call itself, before a Task exists or a
    /// request is sent.
    /// </summary>
    public Task UsersPUT2Async(string userId, UserDto2 body, CancellationToken cancellationToken = default)
        => SendAsync(HttpMethod.Put, $"{V2}Users/{Escape(userId)}", body ?? throw new ArgumentNullException(nameof(body)), cancellationToken);

    /// <summary>
    /// The D format writes 32 hex digits in hyphen-separated groups without braces, so the segment
    /// needs no escaping.
    /// </summary>
    public Task<GetUserResult> UsersGETAsync(Guid userId, CancellationToken cancellationToken = default)
        => GetAsync<GetUserResult>($"Users/{userId:D}", cancellationToken);

    public Task<GetUserResult> UsersGET2Async(Guid userId, CancellationToken cancellationToken = default)
        => GetAsync<GetUserResult>($"{V2}Users/{userId:D}", cancellationToken);

    // POST Users/{userId}/Claims  (2: v2/Users/{userId}/Claims)
    public Task ClaimsAsync(string userId, UserClaimDto body, CancellationToken cancellationToken = default)
        => SendAsync(HttpMethod.Post, $"Users/{Escape(userId)}/Claims", body ?? throw new ArgumentNullException(nameof(body)), cancellationToken);

    public Task Claims2Async(string userId, UserClaimDto body, CancellationToken cancellationToken = default)
        => SendAsync(HttpMethod.Post, $"{V2}Users/{Escape(userId)}/Claims", body ?? throw new ArgumentNullException(nameof(body)), cancellationToken);

    // GET Users/ByName/{userName}  (4: v2/Users/ByName/{userName})
    [Obsolete]
    public Task<GetUserResult> UsersGET3Async(string userName, CancellationToken cancellationToken = default)
        => GetAsync<GetUserResult>($"Users/ByName/{Escape(userName)}", cancellationToken);

    [Obsolete]
    public Task<GetUserResult> UsersGET4Async(string userName, CancellationToken cancellationToken = default)
        => GetAsync<GetUserResult>($"{V2}Users/ByName/{Escape(userName)}", cancellationToken);

    private async Task<T> GetAsync<T>(string uri, CancellationToken cancellationToken)
    {
        // The response is disposed only after ReadFromJsonAsync finishes; in headers-read mode the
        // body is still streaming, and disposing earlier would cut the read off.
        using var response = await SendCoreAsync(HttpMethod.Get, uri, null, cancellationToken);
        return await response.Content.ReadFromJsonAsync<T>(JsonOptions, cancellationToken);
    }

    private async Task SendAsync(HttpMethod method, string uri, object body, CancellationToken cancellationToken)
    {
        // Nothing is read from the response; disposing it right away releases the connection that
        // headers-read mode holds open for the body.
        using var response = await SendCoreAsync(method, uri, body, cancellationToken);
    }

    private async Task<HttpResponseMessage> SendCoreAsync(HttpMethod method, string uri, object body, CancellationToken cancellationToken)
    {
        using var request = new HttpRequestMessage(method, uri);
        if (body is not null)
        {
            // Serializes by the runtime type rather than object, so every property of the actual
            // body type is written.
            request.Content = JsonContent.Create(body, body.GetType(), options: JsonOptions);
        }

        // ResponseHeadersRead returns once the headers arrive, so the status is checked before any
        // body is buffered.
        var response = await _httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken);
        if (!response.IsSuccessStatusCode)
        {
            // The failed response is released before throwing because no caller receives it. For
            // example, a 404 on GET Users/abc yields "GET Users/abc failed: 404 Not Found" with
            // StatusCode NotFound.
            response.Dispose();
            // Throws HttpRequestException carrying the status code.
            throw new HttpRequestException($"{method} {uri} failed: {(int)response.StatusCode} {response.ReasonPhrase}", null, response.StatusCode);
        }

        return response;
    }

    /// <summary>
    /// Percent-encodes one path segment, so "a/b" becomes "a%2Fb" and stays a single segment.
    /// </summary>
    private static string Escape(string value) => Uri.EscapeDataString(value ?? throw new ArgumentNullException(nameof(value)));

    private static string TenantQuery(string tenantId) => tenantId is null ? "" : "?tenantId=" + Uri.EscapeDataString(tenantId);

    /// <summary>
    /// Builds [prefix]Users with contactId, username and one id= per id, each only when given.
    /// </summary>
    private static string UsersQuery(string prefix, string contactId, string username, IEnumerable<string> ids)
    {
        var pairs = new List<string>();
        if (contactId is not null) pairs.Add("contactId=" + Uri.EscapeDataString(contactId));
        if (username is not null) pairs.Add("username=" + Uri.EscapeDataString(username));
        // Null ids are skipped, and each remaining id becomes its own id= pair in input order; a
        // null sequence counts as empty.
        pairs.AddRange((ids ?? Enumerable.Empty<string>()).Where(i => i is not null).Select(i => "id=" + Uri.EscapeDataString(i)));

        // Example: prefix "v2/", username "a b" and ids ["x", null, "y"] give
        // "v2/Users?username=a%20b&id=x&id=y"; with no values the result is just "v2/Users".
        return pairs.Count == 0 ? prefix + "Users" : $"{prefix}Users?{string.Join("&", pairs)}";
    }
}
