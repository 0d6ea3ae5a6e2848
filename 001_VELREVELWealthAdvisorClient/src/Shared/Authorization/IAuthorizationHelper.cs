/*
 * Declares async permission checks, either for one required permission or for any of a params list
 * of permissions.
 */
using VELREVEL.WealthAdvisor.Client.Shared.User;
using BIPermissions.Models;

namespace VELREVEL.WealthAdvisor.Client.Shared.Authorization;

public interface IAuthorizationHelper
{
    Task<bool> UserHasPermission(PermissionType requiredPermission);
	Task<bool> CurrentUserHasAnyPermissionsAsync(params PermissionType[] permissions);
}
