// Stand-in for the portal's backend (not part of this project): the signed-in user's account,
// the session timeout, the SSO providers and a user's SSO accounts.
using System.Globalization;
using System.Security.Claims;
using VELREVEL.WealthAdvisor.Shared;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;

namespace WealthAdvisor.Server;

public static class UserEndpoints
{
    public static void MapUserEndpoints(this IEndpointRouteBuilder app)
    {
        // DashboardPage reads the account's SsoAccounts; ClaimsIdentity stays null.
        app.MapGet("/User/Account", (ClaimsPrincipal caller, Store store) =>
        {
            var user = store.FindUser(caller.FindFirst("sub")?.Value);
            return user is null ? Results.NotFound() : Results.Ok(new UserAccount
            {
                UserId = user.Id,
                ContactId = user.ContactId,
                FirstName = user.FirstName,
                LastName = user.LastName,
                Username = user.Username,
                PrimaryEmail = user.Email,
                Roles = user.Roles.ToList(),
                SsoAccounts = user.SsoAccounts.ToList(),
            });
        }).RequireAuthorization();

        var api = app.MapGroup("/api").RequireAuthorization();

        // Plain-text seconds (SessionTimeoutTrigger converts the body with Convert.ToDouble).
        api.MapGet("/session/timeout", (Store store) =>
            Results.Text(store.Settings.SessionTimeoutSeconds.ToString(CultureInfo.InvariantCulture), "text/plain"));

        // Every provider, Fidelity included (the client removes it while GARVOLIN-371 is off).
        api.MapGet("/SingleSignOnProviders", () => SingleSignOnProviders.All);

        api.MapGet("/UserManagement/Tenants/{tenantId}/Users/{userId}/SSOUsernames", (string tenantId, string userId, Store store) =>
        {
            var user = store.IsTenant(tenantId) ? store.FindUser(userId) : null;
            return user is null ? Results.NotFound() : Results.Ok(user.SsoAccounts.ToList());
        });
    }
}
