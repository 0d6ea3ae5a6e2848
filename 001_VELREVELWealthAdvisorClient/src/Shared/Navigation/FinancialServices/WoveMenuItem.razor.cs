/*
 * At initialization, looks up the current user and records whether any of their SSO accounts
 * belongs to the Wove provider, by comparing provider ids with SingleSignOnProviders.Wove.Id.
 */
using VELREVEL.WealthAdvisor.Client.Shared.User;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;

namespace VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices;

public partial class WoveMenuItem : ComponentBase
{
	/// <summary>
	/// False until initialization completes, and also when no matching account exists.
	/// </summary>
	private bool _hasWoveSsoAccount = false;

	[Inject]
	private IUserProvider UserProvider { get; set; } = null!;

	[Inject]
	private IConfiguration Configuration { get; set; } = null!;

	protected override async Task OnInitializedAsync()
	{
		var user = await UserProvider.GetCurrentUser();
		_hasWoveSsoAccount = user.SsoAccounts.Any(x => x.SingleSignOnProviderId == SingleSignOnProviders.Wove.Id);
	}
}
