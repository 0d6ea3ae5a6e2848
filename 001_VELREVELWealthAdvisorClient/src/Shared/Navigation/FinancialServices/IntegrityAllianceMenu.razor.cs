/*
 * Chooses the text and address of one menu link. It starts with a default pair and switches to
 * another pair when the current user's effective organization roles on a fixed tenant include the
 * IAS advisor role.
 */
using VELREVEL.WealthAdvisor.Client.Services;
using VELREVEL.WealthAdvisor.Client.Shared.User;
using VELREVEL.WealthAdvisor.Shared;
using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices;

public partial class IntegrityAllianceMenu : ComponentBase
{
	/// <summary>
	/// These defaults remain when the role is absent.
	/// </summary>
	private string _linkText = "Summit Alliance";
	private string _linkUrl = "https://summitalliance.example";

	[Inject]
	private IUsersClientCacheWrapper UsersClient { get; set; }

	[Inject]
	private IUserProvider UserProvider { get; set; }

	protected override async Task OnInitializedAsync()
	{
		var currentUser = await UserProvider.GetCurrentUser();
		// The tenant is fixed by this literal id, and the user id is passed as a string.
		var roles = await UsersClient.ListEffectiveOrganizationRolesForUserOnTenantAsync("AFE0FC4C-DC82-422B-8274-E4DF8B13D88F", currentUser.UserId.ToString());
		// An exact, case-sensitive match on the role Id decides the switch.
		if (roles.Items.Any(x => x.Id == "IASAdvisor"))
		{
			_linkText = "Summit Wealth";
			_linkUrl = "https://summitwealth.example";
		}
	}
}
