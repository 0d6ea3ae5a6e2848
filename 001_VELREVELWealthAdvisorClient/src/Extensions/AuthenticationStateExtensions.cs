/*
 * Awaits an authentication state task and returns its user, throwing UnauthorizedAccessException
 * when the user has no authenticated identity.
 */
using Microsoft.AspNetCore.Components.Authorization;
using System.Security.Claims;

namespace VELREVEL.WealthAdvisor.Client.Extensions
{
    public static class AuthenticationStateExtensions
    {
        public static async Task<ClaimsPrincipal> GetClaimsPrincipalAsync(this Task<AuthenticationState> authState)
        {
            ArgumentNullException.ThrowIfNull(authState, nameof(authState));

            var state = await authState;

            // A null Identity counts as unauthenticated, because null != true.
            if (state.User.Identity?.IsAuthenticated != true)
                throw new UnauthorizedAccessException("User is not authenticated");

            return state.User;
        }
    }
}
