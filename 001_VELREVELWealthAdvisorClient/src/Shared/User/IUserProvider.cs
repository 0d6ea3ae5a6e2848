/*
 * Declares an async current-user lookup and a per-provider SSO username check.
 */
using VELREVEL.WealthAdvisor.Shared;

namespace VELREVEL.WealthAdvisor.Client.Shared.User;

public interface IUserProvider
{
    Task<UserAccount> GetCurrentUser();
    Task<bool> HasSsoUsername(Guid singleSignOnProviderId);
}
