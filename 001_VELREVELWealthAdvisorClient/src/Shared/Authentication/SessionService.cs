/*
 * Logs the current user out by reading a logout address from the authenticated user's claims and
 * sending the browser there with a full page load. The two public methods differ only in whether
 * automaticRedirect=true is added to that address.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using System.Security.Claims;
using System.Threading.Tasks;
using VELREVEL.WealthAdvisor.Shared;
using VELREVEL.WealthAdvisor.Client.Extensions;

namespace VELREVEL.WealthAdvisor.Client.Shared.Authentication;

public class SessionService : ISessionService
{
	private readonly NavigationManager _navigationManager;
	private readonly AuthenticationStateProvider _authenticationStateProvider;

	public SessionService(NavigationManager navigationManager, AuthenticationStateProvider authenticationStateProvider)
	{
		this._navigationManager = navigationManager;
		this._authenticationStateProvider = authenticationStateProvider;
	}

	public async Task LogOutWithoutAutomaticRedirectAsync()
	{
		var logOutUrl = await GetLogoutUrlAsync();

		_navigationManager.NavigateTo(logOutUrl, forceLoad: true);
	}

	public async Task LogOutWithAutomaticRedirectAsync()
	{
		var logOutUrl = await GetLogoutUrlAsync();

		// The flag is joined with "&", so the address taken from the claims is expected to carry a
		// query string already.
		logOutUrl = $"{logOutUrl}&automaticRedirect=true";

		_navigationManager.NavigateTo(logOutUrl, forceLoad: true);
	}

	/// <summary>
	/// Reads the principal from the current authentication state each time, so the address follows
	/// whoever is signed in at the moment of logout.
	/// </summary>
	async Task<string> GetLogoutUrlAsync()
	{
		var claimsPrincipal = await _authenticationStateProvider.GetAuthenticationStateAsync().GetClaimsPrincipalAsync();

		return claimsPrincipal.GetLogoutUrl();
	}
}
