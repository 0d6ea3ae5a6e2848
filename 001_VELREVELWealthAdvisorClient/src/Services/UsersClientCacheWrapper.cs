/*
 * Wraps the users client so that role lookups for a user on a tenant pass through the lazy cache
 * instead of always calling the client.
 */
using VELREVEL.WealthAdvisor.Shared.Services;

namespace VELREVEL.WealthAdvisor.Client.Services;

public class UsersClientCacheWrapper : IUsersClientCacheWrapper
{
    private readonly global::VELREVEL.WealthAdvisor.Shared.Clients.IUsersClient _usersClient;
    private readonly ILazyCacheWrapper _lazyCacheWrapper;

    public UsersClientCacheWrapper(global::VELREVEL.WealthAdvisor.Shared.Clients.IUsersClient usersClient, ILazyCacheWrapper lazyCacheWrapper)
    {
        _usersClient = usersClient;
        _lazyCacheWrapper = lazyCacheWrapper;
    }
    
    public async Task<global::VELREVEL.WealthAdvisor.Shared.Clients.UsersApi.OrganizationRoleStubPagedResult> ListEffectiveOrganizationRolesForUserOnTenantAsync(string tenantId, string userId)
    {
        // The key joins the class name, the tenant id and the user id with no separator, for
        // example "UsersClientCacheWrapper" + "T1" + "U9".
        return await _lazyCacheWrapper.GetOrCreateAsync(GetType().Name + tenantId + userId, () => _usersClient.ListEffectiveOrganizationRolesForUserOnTenantAsync(tenantId, userId));
    }
}
