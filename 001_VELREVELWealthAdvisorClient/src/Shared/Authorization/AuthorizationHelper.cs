/*
 * Answers permission questions for the signed-in user by combining the current authentication
 * state with the user's tenant. The decision itself is left to the injected requirement evaluator.
 * The any-permission check reuses the single-permission check, one permission at a time in order.
 */
using VELREVEL.WealthAdvisor.Shared;
using BIUsers.Authorization.Core;
using BIPermissions.Models;
using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;

using Microsoft.AspNetCore.Components.Authorization;

namespace VELREVEL.WealthAdvisor.Client.Shared.Authorization
{
    public class AuthorizationHelper : IAuthorizationHelper
    {
	    private readonly IAuthorizationRequirementEvaluator _requirementEvaluator;
        private readonly AuthenticationStateProvider _authnStateProvider;
		private readonly IUserTenantProvider _userTenantProvider;

        public AuthorizationHelper(IAuthorizationRequirementEvaluator requirementEvaluator, AuthenticationStateProvider authenticationStateProvider, IUserTenantProvider userTenantProvider)
        {
	        _requirementEvaluator = requirementEvaluator;
            _authnStateProvider = authenticationStateProvider;
	        _userTenantProvider = userTenantProvider;

        }

        /// <summary>
        /// The user and the tenant are looked up again on every call, so the answer follows the
        /// latest authentication state.
        /// </summary>
        public async Task<bool> UserHasPermission(PermissionType requiredPermission)
        {
            var user = (await _authnStateProvider.GetAuthenticationStateAsync()).User;

			var tenantId = await _userTenantProvider.GetTenantId(null);

            return await _requirementEvaluator.UserHasPermission(user, requiredPermission, tenantId);
        }

        /// <summary>
        /// Stops at the first granted permission and returns true, and an empty list returns false.
        /// Each item repeats the full lookup, so three permissions can mean three evaluator calls.
        /// </summary>
        public async Task<bool> CurrentUserHasAnyPermissionsAsync(params PermissionType[] permissions)
        {
            foreach (var permission in permissions)
            {
                if (await UserHasPermission(permission))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
