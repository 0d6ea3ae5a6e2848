/*
 * Decides from a ClaimsIdentity whether the user counts as internal, returning a bool.
 */
using System.Security.Claims;

namespace VELREVEL.WealthAdvisor.Shared.Services;

public interface IIsInternalUserService
{
    bool IsInternalUser(ClaimsIdentity identity);
}
