// Stand-in for BIUsers.Authorization.Core.IAuthorizationRequirementEvaluator (BIUsers.Authorization package).
using System.Security.Claims;
using BIPermissions.Models;

namespace BIUsers.Authorization.Core;

public interface IAuthorizationRequirementEvaluator
{
    Task<bool> UserHasPermission(ClaimsPrincipal user, PermissionType permission, string tenantId);
}
