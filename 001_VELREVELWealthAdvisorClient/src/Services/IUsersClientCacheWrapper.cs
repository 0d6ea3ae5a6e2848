/*
 * Declares an async, paged lookup of a user's effective organization roles on one tenant.
 */
using VELREVEL.WealthAdvisor.Shared.Clients.UsersApi;

namespace VELREVEL.WealthAdvisor.Client.Services;

public interface IUsersClientCacheWrapper
{
	Task<OrganizationRoleStubPagedResult> ListEffectiveOrganizationRolesForUserOnTenantAsync(
		string tenantId,
		string userId
	);
}
