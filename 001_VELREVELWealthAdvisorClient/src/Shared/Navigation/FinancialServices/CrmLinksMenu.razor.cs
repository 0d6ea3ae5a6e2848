/*
 * When the component initializes, it decides whether the signed-in user is in the IAS advisor
 * role. It awaits the cascaded authentication state, then asks the roles service using the user's
 * id.
 */
using VELREVEL.WealthAdvisor.Client.Services;
using VELREVEL.WealthAdvisor.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;

namespace VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices;

public partial class CrmLinksMenu : ComponentBase
{
	/// <summary>
	/// Stays false until initialization finishes.
	/// </summary>
	private bool _isInIasAdvisorRole;
	
	[CascadingParameter]
	public Task<AuthenticationState>? AuthenticationState { get; set; }
	
	[Inject]
	private IRolesService RolesService { get; set; } = null!;

	protected override async Task OnInitializedAsync()
	{
		// The null-forgiving await requires an ancestor to cascade an authentication state;
		// awaiting a null task throws.
		var authState = await AuthenticationState!;
		var user = authState.User;
		_isInIasAdvisorRole = await RolesService.IsUserInIasAdvisorRoleAsync(user.GetUserId());
	}
}
