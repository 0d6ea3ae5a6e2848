/*
 * Calls the browser-side JavaScript function PushGoogleDataLayer once, when the component
 * initializes; it renders no markup of its own. Internal users, as judged from their claims
 * identity, are reported with the fixed role "Internal" and no server lookup. Every other user is
 * fetched for the fixed tenant and reported with the primary role chosen from their effective
 * organizational roles.
 */
using VELREVEL.WealthAdvisor.Shared.Clients;
using VELREVEL.WealthAdvisor.Shared.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.JSInterop;

namespace VELREVEL.WealthAdvisor.Client.Shared.Layout.Components;

public class GoogleAnalyticsHelper:ComponentBase
{
	[Inject] 
	private IUsersClient UsersClient { get; set; } = null!;

	[Inject] 
	private IIsInternalUserService InternalUserService { get; set; } = null!;

	[Inject] 
	private IGetPrimaryRoleService PrimaryRoleService { get; set; } = null!;

	[Inject] 
	private IWebAssemblyHostEnvironment HostEnvironment { get; set; } = null!;

	[Inject] 
	private IJSRuntime JsRuntime { get; set; } = null!;

	[Inject] 
	private User.IUserProvider UserProvider { get; set; } = null!;

	protected override async Task OnInitializedAsync()
	{
		var user = await UserProvider.GetCurrentUser();

		// Both branches pass the same five arguments in the same order: tenant id, tenant name,
		// user id, role and host environment name. Only the role value differs.
		if (InternalUserService.IsInternalUser(user.ClaimsIdentity))
		{
			await JsRuntime.InvokeAsync<string>("PushGoogleDataLayer", 
				"AFE0FC4C-DC82-422B-8274-E4DF8B13D88F" /*Tenant*/, 
				"Northwind Partners" /*Tenant Name*/,
				user.UserId.ToString(),
				"Internal" /*UserRole*/, 
				HostEnvironment.Environment);
		}
		else
		{
			var appUser = await UsersClient.GetUserForTenantAsync("AFE0FC4C-DC82-422B-8274-E4DF8B13D88F",
				user.UserId.ToString());
			// The effective role ids are projected into a list, and the service picks one primary
			// role name from them.
			var role =
				PrimaryRoleService.GetPrimaryRole(appUser.EffectiveOrganizationalRoles.Select(c => c.Id).ToList());

			await JsRuntime.InvokeAsync<string>("PushGoogleDataLayer", 
				"AFE0FC4C-DC82-422B-8274-E4DF8B13D88F" /*Tenant*/, 
				"Northwind Partners" /*Tenant Name*/, 
				user.UserId.ToString(),
				role /*RoleName*/,
				HostEnvironment.Environment);
		}
	}
}
