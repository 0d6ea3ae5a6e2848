using VELREVEL.WealthAdvisor.Shared.UserManagement;

namespace VELREVEL.WealthAdvisor.Client.Services;

public interface IRolesService
{
	/// <summary>
	/// Checks a single named role; IsUserInAnyRoles is true if the user holds at least one of the
	/// given roles.
	/// </summary>
	Task<bool> IsUserInIasAdvisorRoleAsync(string userId);
	Task<bool> IsUserInAnyRoles(string userId, GARVOLINRole[] roles);
	/// <summary>
    /// Special case for super admin only, as this role is not on the users-api.
    /// </summary>
	Task<bool> IsUserInBbSuperAdminRole(string userId);
}
