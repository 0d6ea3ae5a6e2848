/*
 * Builds the signed-in user's account from the authentication state's claims, then adds the user's
 * single sign-on accounts fetched from the user service. GetCurrentUser stores the result in the
 * lazy cache wrapper, so the claim parsing and service call run again only when the wrapper has no
 * entry for the key. HasSsoUsername reads through that same cached account. An unauthenticated
 * user makes the lookup throw rather than return null.
 */
using VELREVEL.WealthAdvisor.Client.Services;
using VELREVEL.WealthAdvisor.Shared;
using VELREVEL.WealthAdvisor.Shared.Services;
using BIUsers.Authorization.Core;
using Microsoft.AspNetCore.Components.Authorization;
using System.Security.Claims;

namespace VELREVEL.WealthAdvisor.Client.Shared.User
{
    public class UserProvider : IUserProvider
    {
        private readonly AuthenticationStateProvider _authenticationStateProvider;
        private readonly IUserService _userService;
        private readonly ILazyCacheWrapper _lazyCacheWrapper;
        private const string CurrentUserCacheKey = "CurrentUser";

        public UserProvider(AuthenticationStateProvider authenticationStateProvider, IUserService userService, ILazyCacheWrapper lazyCacheWrapper)
        {
            _authenticationStateProvider = authenticationStateProvider;
            _userService = userService;
            _lazyCacheWrapper = lazyCacheWrapper;
        }

        /// <summary>
        /// Cache key is the runtime type name plus "CurrentUser", so for this class it is
        /// "UserProviderCurrentUser"; the factory runs only when the wrapper finds no entry.
        /// </summary>
        public async Task<UserAccount?> GetCurrentUser()
            => await _lazyCacheWrapper.GetOrCreateAsync(GetType().Name + CurrentUserCacheKey, async () =>
            {
                return await GetCurrentUserInternal();
            });

        /// <summary>
        /// True when any linked single sign-on account belongs to the given provider id; false when
        /// the user has none.
        /// </summary>
        public async Task<bool> HasSsoUsername(Guid singleSignOnProviderId)
            => (await GetCurrentUser()).SsoAccounts.Any(x => x.SingleSignOnProviderId == singleSignOnProviderId);

        private async Task<UserAccount?> GetCurrentUserInternal()
        {
            var state = await _authenticationStateProvider.GetAuthenticationStateAsync();
            // Throws UnauthorizedAccessException instead of returning null, so callers must be
            // inside an authenticated context.
            if (state.User.Identity is null || !state.User.Identity.IsAuthenticated)
            {
                throw new UnauthorizedAccessException("User is not authenticated");
            }

            var user = state.User;
            // Only the first identity is read; claims on any further identities are ignored.
            var identity = user.Identities.First();
            UserAccount? userAccount = GetBaseUserAccount(identity);
            // The service is queried with the user id from the "sub" claim as a string, and its
            // result replaces the empty list set in GetBaseUserAccount.
            userAccount.SsoAccounts = await _userService.GetSSOUsernamesAsync(userAccount.UserId.ToString());
            return userAccount;
        }

        private static UserAccount GetBaseUserAccount(ClaimsIdentity identity)
        {
            // SingleOrDefault throws if more than one "sub" claim exists; a missing one leaves
            // null, and the later Guid constructor then throws.
            var guidStr = identity.Claims.SingleOrDefault(claim => claim.Type == "sub")?.Value;
            // First throws InvalidOperationException when the claim is absent, so given_name,
            // family_name, email and username are all required.
            var firstName = identity.Claims.Where(c => c.Type == "given_name").ToList().First().Value;
            var lastName = identity.Claims.Where(c => c.Type == "family_name").ToList().First().Value;
            var email = identity.Claims.Where(c => c.Type == "email").ToList().First().Value;
            var username = identity.Claims.Where(c => c.Type == "username").ToList().First().Value;
            // Accepts both the short "role" type and the long role claim URI; with neither present
            // the list is empty.
            var roles = identity.Claims.Where(c => c.Type is "role" or "http://schemas.microsoft.com/ws/2008/06/identity/claims/role").Select(c => c.Value).ToList();

            var contactIdString = identity.FindFirst("contactId")?.Value;
            // A missing or empty contactId becomes Guid.Empty, while a non-GUID value throws
            // FormatException.
            var contactId = string.IsNullOrEmpty(contactIdString) ? Guid.Empty : new Guid(contactIdString);

            return new UserAccount
            {
                FirstName = firstName,
                LastName = lastName,
                PrimaryEmail = email,
                Username = username,
                UserId = new Guid(guidStr),
                Roles = roles,
                ContactId = contactId,
                ClaimsIdentity = identity,
                SsoAccounts = new()
            };
        }
    }
}
