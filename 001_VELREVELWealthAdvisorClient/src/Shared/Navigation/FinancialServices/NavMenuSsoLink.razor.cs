/*
 * Backs a link that signs the user in to a single sign-on provider by having the SSO service
 * submit a form element with the optional request and task id. At initialization it records
 * whether the current user holds an SSO account for SingleSignOnProviderId. A loading flag
 * brackets each submit, and failures are written to the console.
 */
namespace VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices;

using VELREVEL.WealthAdvisor.Client.Services;
using VELREVEL.WealthAdvisor.Client.Shared.User;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;
using System.Linq;
using System.Threading.Tasks;

public partial class NavMenuSsoLink : ComponentBase
{
	/// <summary>
	/// Passed to the SSO service as the form to submit, so it must reference a rendered element
	/// before LoginToSso runs.
	/// </summary>
	private ElementReference _formElementReference;

	[Parameter]
	public string? FallbackUrl { get; set; }

	[EditorRequired]
	[Parameter]
	public string LinkText { get; set; } = null!;

	[EditorRequired]
	[Parameter]
	public Guid SingleSignOnProviderId { get; set; }

	[Parameter]
	public string? Icon { get; set; }

	[Parameter]
	public string? Request { get; set; }
	
	[Parameter]
	public string? TaskId { get; set; }

	/// <summary>
	/// Null until initialization completes, then true only if one of the user's SSO accounts has a
	/// matching provider id.
	/// </summary>
	private bool? _userHasSso;

	[Inject]
	private IUserProvider UserProvider { get; set; }

	[Inject]
	private IJSRuntime JsRuntime { get; set; } = null!;

	[Inject]
	private IGarvolinSsoService SsoService { get; set; } = null!;

	private bool _isLoading = false;

	protected override async Task OnInitializedAsync()
	{
		var user = await UserProvider.GetCurrentUser();
		_userHasSso = user.SsoAccounts.Any(x => x.SingleSignOnProviderId == SingleSignOnProviderId);
	}

	private async Task LoginToSso()
	{
		_isLoading = true;
		try
		{
			await SsoService.SubmitFormBasicAsync(
				SingleSignOnProviderId,
				formElementReference: _formElementReference,
				request: Request,
				taskId: TaskId);
		}
		catch (Exception exception)
		{
			// A failed submit is logged and not rethrown, so the link can be used again.
			Console.WriteLine(exception);
		}

		// Reset after the try/catch, so loading also clears when the submit fails.
		_isLoading = false;
	}
}
