/*
 * Exposes the shared icon class name for navigation menu entries.
 */
using VELREVEL.WealthAdvisor.Client.Shared.Authentication;
using VELREVEL.WealthAdvisor.Client.Shared.Authorization;
using VELREVEL.WealthAdvisor.Client.Shared.Constants;
using BIPermissions.Models;

namespace VELREVEL.WealthAdvisor.Client.Shared.Navigation;

public static class NavMenuContentService
{
	/// <summary>
	/// Matches the iw- prefix used by most IwNavIconName values.
	/// </summary>
	public const string IconClassNames = "iw-icon";
}
