using VELREVEL.WealthAdvisor.Shared.UserManagement;

namespace VELREVEL.WealthAdvisor.Client.Services;

/// <summary>
/// Each check asks the users service for the user's effective organization roles on one fixed
/// tenant, so role lookups never depend on the caller's tenant.
/// </summary>
public class RolesService : IRolesService
{
    private const string TenantId = "AFE0FC4C-DC82-422B-8274-E4DF8B13D88F";
    private readonly IUsersClientCacheWrapper _usersClient;
    public RolesService(IUsersClientCacheWrapper usersClient)
    {
        _usersClient = usersClient;
    }
    public async Task<bool> IsUserInIasAdvisorRoleAsync(string userId)
    {
        var response = await _usersClient.ListEffectiveOrganizationRolesForUserOnTenantAsync(TenantId, userId);
        // Role ids are compared case-sensitively with ==, so a differently cased id from the
        // service does not match.
        return response.Items.Any(x => x.Id == "IASAdvisor");
    }

    public async Task<bool> IsUserInBbSuperAdminRole(string userId)
    {
        var response = await _usersClient.ListEffectiveOrganizationRolesForUserOnTenantAsync(TenantId, userId);
        return response.Items.Any(x=>x.Id == "BB_SUPERADMIN");
    }

    /// <summary>
    /// Return true if this user has any of these roles.
    /// </summary>
    public async Task<bool> IsUserInAnyRoles(string userId, GARVOLINRole[] roles)
    {
        var response = await _usersClient.ListEffectiveOrganizationRolesForUserOnTenantAsync(TenantId, userId);
        // Roles match by enum member name, so renaming a GARVOLINRole member changes which server role
        // id it matches. An empty array always returns false.
        var roleStrings = roles.Select(x => x.ToString()).ToArray();
        return response.Items.Any(x => roleStrings.Contains(x.Id));
    }
}
