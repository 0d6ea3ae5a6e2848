// Stand-in for the portal's backend (not part of this project): the signed-in user's account,
// the session timeout, the SSO providers, a user's SSO accounts and the user-management routes
// (list, add, update, remove, re-invite, MFA reset) over the seeded users.
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Security.Claims;
using VELREVEL.WealthAdvisor.Shared;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using VELREVEL.WealthAdvisor.Shared.UserManagement;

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

        // Another tenant's users are not found.
        var users = api.MapGroup("/UserManagement/Tenants/{tenantId}/Users")
            .AddEndpointFilter((context, next) =>
                context.HttpContext.RequestServices.GetRequiredService<Store>().IsTenant(context.HttpContext.GetRouteValue("tenantId") as string ?? "")
                    ? next(context) : ValueTask.FromResult<object?>(Results.NotFound()));

        users.MapGet("", (Store store) =>
        {
            lock (store.Sync)
            {
                return store.Users.Select(ToDto).ToList();
            }
        });

        users.MapPost("", (UserManagementUserDTO dto, Store store) =>
        {
            if (Invalid(dto) is { } problem)
            {
                return problem;
            }

            var user = new SeedUser { Id = Guid.NewGuid(), ContactId = Guid.NewGuid(), Username = dto.Email };
            lock (store.Sync)
            {
                Apply(user, dto);
                store.Users.Add(user);
                return Results.Ok(ToDto(user));
            }
        });

        users.MapPut("/{userId}", (string userId, UserManagementUserDTO dto, Store store) =>
        {
            if (Invalid(dto) is { } problem)
            {
                return problem;
            }

            var user = store.FindUser(userId);
            if (user is null)
            {
                return Results.NotFound();
            }

            lock (store.Sync)
            {
                Apply(user, dto);
                return Results.Ok(ToDto(user));
            }
        });

        users.MapDelete("/{userId}", (string userId, Store store) =>
        {
            var user = store.FindUser(userId);
            lock (store.Sync)
            {
                return user is not null && store.Users.Remove(user) ? Results.NoContent() : Results.NotFound();
            }
        });

        // Records who was invited again and when (seed key "userInvitations").
        users.MapPost("/{userId}/Reinvite", (string userId, Store store, TimeProvider clock) =>
        {
            var user = store.FindUser(userId);
            if (user is null)
            {
                return Results.NotFound();
            }

            lock (store.Sync)
            {
                store.State<List<UserInvitation>>("userInvitations").Add(new UserInvitation(user.Id, user.Email, clock.GetUtcNow()));
            }

            return Results.NoContent();
        });

        users.MapDelete("/{userId}/mfa/reset", (string userId, Store store) =>
        {
            var user = store.FindUser(userId);
            if (user is null)
            {
                return Results.NotFound();
            }

            lock (store.Sync)
            {
                user.Mfa = false;
            }

            return Results.NoContent();
        });
    }

    /// <summary>A 400 with the DTO's DataAnnotations errors, or null when it is valid.</summary>
    private static IResult? Invalid(UserManagementUserDTO dto)
    {
        var results = new List<ValidationResult>();
        if (Validator.TryValidateObject(dto, new ValidationContext(dto), results, validateAllProperties: true))
        {
            return null;
        }

        return Results.ValidationProblem(results
            .GroupBy(r => r.MemberNames.FirstOrDefault() ?? "", r => r.ErrorMessage ?? "")
            .ToDictionary(g => g.Key, g => g.ToArray()));
    }

    /// <summary>The user's GARVOLINRole is the role name among its roles that the enum knows.</summary>
    private static UserManagementUserDTO ToDto(SeedUser user) => new()
    {
        UserId = user.Id,
        FirstName = user.FirstName,
        LastName = user.LastName,
        Email = user.Email,
        Phone = user.Phone,
        Role = Enum.GetValues<GARVOLINRole>().Cast<GARVOLINRole?>().FirstOrDefault(r => user.Roles.Contains(r.ToString())),
        TermsAccepted = user.TermsAccepted,
        TwoFactorEnabled = user.Mfa,
        SingleSignOnAccountDtos = user.SsoAccounts.ToList(),
    };

    /// <summary>Writes the editable fields; TermsAccepted and TwoFactorEnabled stay the server's.</summary>
    private static void Apply(SeedUser user, UserManagementUserDTO dto)
    {
        user.FirstName = dto.FirstName;
        user.LastName = dto.LastName;
        user.Email = dto.Email;
        user.Phone = dto.Phone ?? "";
        user.Roles.RemoveAll(Enum.GetNames<GARVOLINRole>().Contains);
        user.Roles.Add(dto.Role!.Value.ToString());
        user.SsoAccounts = dto.SingleSignOnAccountDtos ?? new();
    }
}

public sealed record UserInvitation(Guid UserId, string Email, DateTimeOffset InvitedAt);
