// Stand-in for the portal's backend (not part of this project): the permissions API under
// /permissions-api/ (the identity/permissions service), answering the routes that the shared
// UsersClient and the BIUsers authorization view call, for the seeded tenant and users.
using System.Security.Claims;

namespace WealthAdvisor.Server;

public static class PermissionsEndpoints
{
    public static void MapPermissionsEndpoints(this IEndpointRouteBuilder app)
    {
        var api = app.MapGroup("/permissions-api").RequireAuthorization();

        // {"permissions": ["PermissionType name", ...]} for the caller; none on another tenant.
        // Without tenantId the seeded tenant is meant.
        api.MapGet("/Caller/EffectivePermissions", (string? tenantId, ClaimsPrincipal caller, Store store) =>
        {
            var user = store.FindUser(caller.FindFirst("sub")?.Value);
            var onTenant = string.IsNullOrEmpty(tenantId) || store.IsTenant(tenantId);
            return new { permissions = user is not null && onTenant ? user.Permissions.ToList() : new List<string>() };
        });

        // UsersClient.GetUserForTenantAsync: a TenantUser with its effective organisation roles.
        api.MapGet("/Tenants/{tenantId}/Users/{userId}", (string tenantId, string userId, Store store) =>
        {
            var user = store.IsTenant(tenantId) ? store.FindUser(userId) : null;
            return user is null
                ? Results.NotFound()
                : Results.Ok(new
                {
                    id = user.Id,
                    firstName = user.FirstName,
                    lastName = user.LastName,
                    email = user.Email,
                    username = user.Username,
                    effectiveOrganizationalRoles = RoleStubs(user),
                });
        });

        // UsersClient.ListEffectiveOrganizationRolesForUserOnTenantAsync: {"items": [{"id": "RoleName"}], ...}.
        api.MapGet("/Tenants/{tenantId}/Users/{userId}/OrganizationRoles/Effective", (string tenantId, string userId, int? offset, int? limit, Store store) =>
        {
            var user = store.IsTenant(tenantId) ? store.FindUser(userId) : null;
            if (user is null)
            {
                return Results.NotFound();
            }

            var roles = RoleStubs(user);
            var page = roles.Skip(Math.Max(offset ?? 0, 0)).Take(limit is > 0 ? limit.Value : int.MaxValue).ToList();
            return Results.Ok(new { items = page, offset = offset ?? 0, limit = limit ?? roles.Count, totalCount = roles.Count });
        });
    }

    private static List<object> RoleStubs(SeedUser user) =>
        user.Roles.Select(role => (object)new { id = role, name = role }).ToList();
}
