/*
 * Maps each permissions-API operation to an HTTP method and a relative route, then sends it
 * through one pipeline. GetAsync deserializes the body with ReadOptions, and SendAsync discards
 * it. Both rely on SendCoreAsync to attach a JSON body written with WriteOptions and to throw on
 * any non-success status. Escape percent-encodes path segments, and WithQuery adds optional query
 * values. The HttpClient's base address, exposed as BaseUrl, and the ReadResponseAsString switch
 * are the only state; the switch is checked on each GET, so changing it affects later calls.
 */
using System.Globalization;
using System.Net.Http.Json;
using System.Text.Json;
using VELREVEL.WealthAdvisor.Shared.Clients.UsersApi;
using VELREVEL.WealthAdvisor.Shared.Extensions;

namespace VELREVEL.WealthAdvisor.Shared.Clients;

/// <summary>
/// Calls the permissions API. Every route is relative to the HttpClient's base address, which the
/// client's Program sets to {host}/permissions-api/. A non-success status throws
/// HttpRequestException; query parameters are sent only when a value is given.
/// </summary>
public class UsersClient : IUsersClient
{
    /// <summary>
    /// Used for request bodies. Object properties go out camelCase, while dictionary keys such as
    /// settings names are written unchanged, because Web defaults set no dictionary key policy.
    /// </summary>
    private static readonly JsonSerializerOptions WriteOptions = new(JsonSerializerDefaults.Web);

    /// <summary>
    /// Web defaults (camelCase, case-insensitive); values typed object, such as the user
    /// settings, come back as plain bool/number/string/list/dictionary instead of JsonElement.
    /// Reading only: that converter cannot write.
    /// </summary>
    private static readonly JsonSerializerOptions ReadOptions = new(JsonSerializerDefaults.Web)
    {
        Converters = { new ObjectToInferredTypesConverter() }
    };

    private readonly HttpClient _httpClient;

    public UsersClient(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    /// <summary>
    /// Reads and sets the HttpClient's base address; a value without a trailing slash gets one so
    /// the relative routes append to it; null or empty clears it. HttpClient refuses the change
    /// once it has sent a request.
    /// </summary>
    public string BaseUrl
    {
        // Returns null when no base address is set.
        get => _httpClient.BaseAddress?.ToString();
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                _httpClient.BaseAddress = null;
            }
            else
            {
                _httpClient.SetBaseAddress(value);
            }
        }
    }

    /// <summary>
    /// Read on every GET: false streams the body into the deserializer, and true buffers it as a
    /// string first, costing memory but letting a JsonException include the raw text.
    /// </summary>
    public bool ReadResponseAsString { get; set; }

    // GET Caller/EffectivePermissions?tenantId=&setId=&realPermissionsOnly=
    public Task<EffectiveAuthorizationDetails> ListEffectivePermissionsForCallerAsync(string tenantId = default, string setId = default, bool? realPermissionsOnly = default, CancellationToken cancellationToken = default)
        => GetAsync<EffectiveAuthorizationDetails>(WithQuery("Caller/EffectivePermissions", ("tenantId", tenantId), ("setId", setId), ("realPermissionsOnly", realPermissionsOnly)), cancellationToken);

    // GET Permissions/{permissionId}/Users (the permission as its number)
    public Task<ICollection<EffectivePermissionResult>> ListUsersWithEffectivePermissionAsync(PermissionType permissionId, CancellationToken cancellationToken = default)
        => GetAsync<ICollection<EffectivePermissionResult>>($"Permissions/{(int)permissionId}/Users", cancellationToken);

    // PUT (assign) / DELETE (unassign) Tenants/{tenantId}/OrganizationRoles/{organizationRoleId}/Users/{userId}
    public Task AssignUserToOrganizationRoleOnTenantAsync(string tenantId, string organizationRoleId, string userId, CancellationToken cancellationToken = default)
        => SendAsync(HttpMethod.Put, $"Tenants/{Escape(tenantId)}/OrganizationRoles/{Escape(organizationRoleId)}/Users/{Escape(userId)}", null, cancellationToken);

    /// <summary>
    /// Uses the same route as the assign call; only the verb differs (PUT to assign, DELETE to
    /// unassign), and neither sends a body.
    /// </summary>
    public Task UnassignUserFromOrganizationRoleOnTenantAsync(string tenantId, string organizationRoleId, string userId, CancellationToken cancellationToken = default)
        => SendAsync(HttpMethod.Delete, $"Tenants/{Escape(tenantId)}/OrganizationRoles/{Escape(organizationRoleId)}/Users/{Escape(userId)}", null, cancellationToken);

    // GET Tenants/{tenantId}/Users?excludeOrgRoles=&excludeAppRoles=&excludePerms=&excludeSettings=&offset=&limit=;
    // GET (one user, with its effective organization roles) / DELETE (remove from tenant) Tenants/{tenantId}/Users/{userId}
    public Task<TenantUserPagedResult> ListUsersForTenantAsync(string tenantId, bool? excludeOrgRoles = default, bool? excludeAppRoles = default, bool? excludePerms = default, bool? excludeSettings = default, int? offset = default, int? limit = default, CancellationToken cancellationToken = default)
        => GetAsync<TenantUserPagedResult>(WithQuery($"Tenants/{Escape(tenantId)}/Users",
            ("excludeOrgRoles", excludeOrgRoles), ("excludeAppRoles", excludeAppRoles), ("excludePerms", excludePerms),
            ("excludeSettings", excludeSettings), ("offset", offset), ("limit", limit)), cancellationToken);

    /// <summary>
    /// A null tenantId or userId throws ArgumentNullException from Escape while the route is built,
    /// before any request is sent.
    /// </summary>
    public Task<TenantUser> GetUserForTenantAsync(string tenantId, string userId, CancellationToken cancellationToken = default)
        => GetAsync<TenantUser>($"Tenants/{Escape(tenantId)}/Users/{Escape(userId)}", cancellationToken);

    public Task RemoveUserFromTenantAsync(string tenantId, string userId, CancellationToken cancellationToken = default)
        => SendAsync(HttpMethod.Delete, $"Tenants/{Escape(tenantId)}/Users/{Escape(userId)}", null, cancellationToken);

    // GET Users
    public Task<ICollection<FullUser>> ListAllUsersAsync(CancellationToken cancellationToken = default)
        => GetAsync<ICollection<FullUser>>("Users", cancellationToken);

    // PUT / GET Users/{userId}/Settings; PUT Tenants/{tenantId}/Users/{userId}/Settings (JSON object body)
    public Task SetGlobalSettingsForUserAsync(string userId, IDictionary<string, object> body = default, CancellationToken cancellationToken = default)
        => SendAsync(HttpMethod.Put, $"Users/{Escape(userId)}/Settings", body ?? new Dictionary<string, object>(), cancellationToken);

    /// <summary>
    /// Values are typed object, so callers must test each value's runtime type before casting.
    /// </summary>
    public Task<IDictionary<string, object>> GetGlobalSettingsForUserAsync(string userId, CancellationToken cancellationToken = default)
        => GetAsync<IDictionary<string, object>>($"Users/{Escape(userId)}/Settings", cancellationToken);

    /// <summary>
    /// A null body is replaced by an empty dictionary, so the request still carries a JSON object,
    /// {}.
    /// </summary>
    public Task SetTenantScopedSettingsForUserAsync(string tenantId, string userId, IDictionary<string, object> body = default, CancellationToken cancellationToken = default)
        => SendAsync(HttpMethod.Put, $"Tenants/{Escape(tenantId)}/Users/{Escape(userId)}/Settings", body ?? new Dictionary<string, object>(), cancellationToken);

    // GET Tenants/{tenantId}/Users/{userId}/OrganizationRoles/Assigned|Effective?offset=&limit=
    public Task<OrganizationRoleStubPagedResult> ListAssignedOrganizationRolesForUserOnTenantAsync(string tenantId, string userId, int? offset = default, int? limit = default, CancellationToken cancellationToken = default)
        => GetAsync<OrganizationRoleStubPagedResult>(WithQuery($"Tenants/{Escape(tenantId)}/Users/{Escape(userId)}/OrganizationRoles/Assigned", ("offset", offset), ("limit", limit)), cancellationToken);

    /// <summary>
    /// Takes the same paging parameters as the Assigned variant, and offset and limit are omitted
    /// when null; offset 20 with no limit gives .../Effective?offset=20.
    /// </summary>
    public Task<OrganizationRoleStubPagedResult> ListEffectiveOrganizationRolesForUserOnTenantAsync(string tenantId, string userId, int? offset = default, int? limit = default, CancellationToken cancellationToken = default)
        => GetAsync<OrganizationRoleStubPagedResult>(WithQuery($"Tenants/{Escape(tenantId)}/Users/{Escape(userId)}/OrganizationRoles/Effective", ("offset", offset), ("limit", limit)), cancellationToken);

    // GET Tenants/{tenantId}/RolesAndPermissions; PUT .../RolesAndPermissions/RolePermissions and
    // .../RolesAndPermissions/UserPermissionExclusions (UpdatePermissionInputDto body);
    // GET .../RolesAndPermissions/PermissionDetails?roleId=&permissionId= and .../MostRecentChange?permissionId=&roleId=
    public Task GetRolesAndPermissionsPageDataAsync(string tenantId, CancellationToken cancellationToken = default)
        => SendAsync(HttpMethod.Get, $"Tenants/{Escape(tenantId)}/RolesAndPermissions", null, cancellationToken);

    /// <summary>
    /// A null body is replaced by an UpdatePermissionInputDto with no properties, sent as {}.
    /// </summary>
    public Task UpdatePermissionForRoleAsync(string tenantId, UpdatePermissionInputDto body = default, CancellationToken cancellationToken = default)
        => SendAsync(HttpMethod.Put, $"Tenants/{Escape(tenantId)}/RolesAndPermissions/RolePermissions", body ?? new UpdatePermissionInputDto(), cancellationToken);

    /// <summary>
    /// Issued through SendAsync, so the GET only has to succeed; the response body is disposed
    /// unread and the Task carries no data.
    /// </summary>
    public Task GetPermissionDetailsPageAsync(string tenantId, int? roleId = default, int? permissionId = default, CancellationToken cancellationToken = default)
        => SendAsync(HttpMethod.Get, WithQuery($"Tenants/{Escape(tenantId)}/RolesAndPermissions/PermissionDetails", ("roleId", roleId), ("permissionId", permissionId)), null, cancellationToken);

    public Task ManageUserPermissionExclusionsAsync(string tenantId, UpdatePermissionInputDto body = default, CancellationToken cancellationToken = default)
        => SendAsync(HttpMethod.Put, $"Tenants/{Escape(tenantId)}/RolesAndPermissions/UserPermissionExclusions", body ?? new UpdatePermissionInputDto(), cancellationToken);

    /// <summary>
    /// The query order here is permissionId then roleId, the reverse of PermissionDetails, because
    /// WithQuery keeps the order the pairs are passed in.
    /// </summary>
    public Task MostRecentChangeAsync(string tenantId, int? permissionId = default, int? roleId = default, CancellationToken cancellationToken = default)
        => SendAsync(HttpMethod.Get, WithQuery($"Tenants/{Escape(tenantId)}/RolesAndPermissions/MostRecentChange", ("permissionId", permissionId), ("roleId", roleId)), null, cancellationToken);

    private async Task<T> GetAsync<T>(string uri, CancellationToken cancellationToken)
    {
        // The using keeps the response alive until the body is fully read, which headers-read mode
        // requires.
        using var response = await SendCoreAsync(HttpMethod.Get, uri, null, cancellationToken);

        if (!ReadResponseAsString)
        {
            return await response.Content.ReadFromJsonAsync<T>(ReadOptions, cancellationToken);
        }

        // The whole body is held as text so a parse failure can say what was received.
        var text = await response.Content.ReadAsStringAsync(cancellationToken);
        try
        {
            return JsonSerializer.Deserialize<T>(text, ReadOptions);
        }
        catch (JsonException ex)
        {
            // Only JsonException is wrapped; the new message carries the route, the target type's
            // short name and the full body, with the original as InnerException.
            throw new JsonException($"Could not deserialize the response of GET {uri} as {typeof(T).Name}: {text}", ex);
        }
    }

    private async Task SendAsync(HttpMethod method, string uri, object body, CancellationToken cancellationToken)
    {
        // The response is disposed without touching its content, which frees the connection held
        // open by headers-read mode.
        using var response = await SendCoreAsync(method, uri, body, cancellationToken);
    }

    private async Task<HttpResponseMessage> SendCoreAsync(HttpMethod method, string uri, object body, CancellationToken cancellationToken)
    {
        using var request = new HttpRequestMessage(method, uri);
        if (body is not null)
        {
            // Serialized by its runtime type, so a settings dictionary or DTO is written with all
            // its members rather than as a bare object.
            request.Content = JsonContent.Create(body, body.GetType(), options: WriteOptions);
        }

        // Returns as soon as headers arrive, so the status is checked before any body is buffered.
        var response = await _httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken);
        if (!response.IsSuccessStatusCode)
        {
            // For example, a 403 on DELETE Tenants/t1/Users/u1 throws "DELETE Tenants/t1/Users/u1
            // failed: 403 Forbidden". The response is disposed first because no caller will
            // receive it.
            response.Dispose();
            // Throws HttpRequestException carrying the status code.
            throw new HttpRequestException($"{method} {uri} failed: {(int)response.StatusCode} {response.ReasonPhrase}", null, response.StatusCode);
        }

        return response;
    }

    /// <summary>
    /// Encodes one path segment whole, so "a/b" becomes "a%2Fb" and stays one segment; null throws
    /// ArgumentNullException.
    /// </summary>
    private static string Escape(string value) => Uri.EscapeDataString(value ?? throw new ArgumentNullException(nameof(value)));

    /// <summary>
    /// Appends name=value for each parameter that has a value; bools are sent as true/false and
    /// numbers in the invariant culture.
    /// </summary>
    private static string WithQuery(string path, params (string Name, object Value)[] parameters)
    {
        // Example: ("offset", 20), ("limit", null), ("excludePerms", true) give
        // offset=20&excludePerms=true; bool.ToString would have written True, hence the explicit
        // lowercase.
        var pairs = parameters
            .Where(p => p.Value is not null)
            .Select(p => $"{p.Name}={Uri.EscapeDataString(p.Value is bool b ? (b ? "true" : "false") : Convert.ToString(p.Value, CultureInfo.InvariantCulture))}")
            .ToList();

        // When every value is null the path is returned bare, with no trailing question mark.
        return pairs.Count == 0 ? path : $"{path}?{string.Join("&", pairs)}";
    }
}
