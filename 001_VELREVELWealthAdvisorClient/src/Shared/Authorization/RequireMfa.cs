/*
 * Enforces multi-factor sign-in as an authorization requirement. RequireMfa carries no data.
 * RequireMfaHandler meets it for authenticated users whose claims don't demand MFA or whose amr
 * claims show it was met, and otherwise sends the browser to the setup address from their claims.
 * Amr lists authentication method reference values, and only "mfa" and "external" are checked
 * here.
 */
using System;
using System.Security.Claims;
using System.Threading.Tasks;
using VELREVEL.WealthAdvisor.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;

namespace VELREVEL.WealthAdvisor.Client.Shared.Authorization;

public class RequireMfa : IAuthorizationRequirement
{
	public RequireMfa()
	{
	}
}

public static class Amr
{
	public static string Face = "face";
	public static string Fpt = "fpt";
	public static string Geo = "geo";
	public static string Hwk = "hwk";
	public static string Iris = "iris";
	public static string Kba = "kba";
	public static string Mca = "mca";
	public static string Mfa = "mfa";
	public static string Otp = "otp";
	public static string Pin = "pin";
	public static string Pwd = "pwd";
	public static string Rba = "rba";
	public static string Retina = "retina";
	public static string Sc = "sc";
	public static string Sms = "sms";
	public static string Swk = "swk";
	public static string Tel = "tel";
	public static string User = "user";
	public static string Vbm = "vbm";
	public static string Wia = "wia";
	public static string External = "external";
}

public class RequireMfaHandler : AuthorizationHandler<RequireMfa>
{
	private readonly ILogger<RequireMfaHandler> _logger;
	private readonly NavigationManager _navigationManager;

	public RequireMfaHandler(ILogger<RequireMfaHandler> logger, NavigationManager navigationManager)
	{
		_logger = logger;
		_navigationManager = navigationManager;
	}

	protected override async Task<Task> HandleRequirementAsync(AuthorizationHandlerContext context,
		RequireMfa requirement)
	{
		if (context == null) throw new ArgumentNullException(nameof(context));
		if (requirement == null) throw new ArgumentNullException(nameof(requirement));

		// For an unauthenticated user this handler neither meets nor fails the requirement, so it
		// stays unmet unless something else meets it.
		if (context.User.Identity.IsAuthenticated)
		{

			// If the user needs mfa, mfa must be satisfied otherwise move to the mfa setup page
			// If the user doesn't require mfa, continue on


				if (UserRequiresMfa(context.User))
				{
					// Once MFA is required, both an idp claim and an amr claim must exist; a
					// missing one throws instead of failing the requirement.
					var idpClaim = context.User.Claims.FirstOrDefault(t => t.Type == "idp");
					if (idpClaim == null)
					{
						throw new ArgumentNullException("idpClaim");
					}

					var amrClaim = context.User.Claims.FirstOrDefault(t => t.Type == "amr");
					if (amrClaim == null)
					{
						throw new ArgumentNullException("amrClaim");
					}
					// amr can appear several times, so every value is gathered, not just the
					// first.
					var amrClaimValues =
						context.User.Claims.Where(c => c.Type == "amr").Select(c => c.Value).ToList();
					// && binds tighter than ||, so this passes with any amr value mfa, or with idp
					// aad together with amr external; idp local with amr external fails.
					if (amrClaimValues.Contains(Amr.Mfa) || idpClaim.Value == "aad" && amrClaimValues.Contains(Amr.External))
					{
						_logger.LogDebug("Success because mfa satisfied");
						context.Succeed(requirement);
					}
					else
					{
						_logger.LogWarning("Fail because mfa not satisfied");
						// The requirement is left unmet, and the browser loads the URL in the user's
						// "mfa_setup_url" claim from the server.
						_navigationManager.NavigateTo(ClaimsPrincipalExtensions.FindFirstValue(context.User, "mfa_setup_url"), true, false);
					}
				}
				else
				{
					// Users without the MFA flag pass without any amr or idp checks.
					_logger.LogDebug("Success because no mfa required");
					context.Succeed(requirement);
				}
		}

		return Task.CompletedTask;
	}

	/// <summary>
	/// Only a RequireMFA claim whose value is exactly the lowercase string "true" counts; "True",
	/// "1" or a missing claim all mean MFA is not required.
	/// </summary>
	private bool UserRequiresMfa(ClaimsPrincipal user)
	{
		var requireMfa = false;

		var requireMfaClaim = user.Claims.FirstOrDefault(t => t.Type == "RequireMFA");
		if (requireMfaClaim != null && requireMfaClaim.Value == "true")
		{
			_logger.LogDebug($"User {user.Identity.Name} is required to login via mfa");
			requireMfa = true;
		}

		return requireMfa;
	}
}
