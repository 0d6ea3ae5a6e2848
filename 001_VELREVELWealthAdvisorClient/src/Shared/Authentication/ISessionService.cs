/*
 * Declares async log-out, with one variant that redirects automatically and one that does not.
 */
namespace VELREVEL.WealthAdvisor.Client.Shared.Authentication;

public interface ISessionService
{
	Task LogOutWithoutAutomaticRedirectAsync();
	Task LogOutWithAutomaticRedirectAsync();
}
