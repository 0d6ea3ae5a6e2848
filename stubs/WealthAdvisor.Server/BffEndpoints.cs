// Stand-in for the portal's backend (not part of this project): the sign-in contract the client
// expects from its BFF. /bff/login lists the seeded users and signs the chosen one in with a
// cookie, /bff/user returns the claims as [{type,value}], /bff/logout signs out; requests to
// /bff/user, /api/ and /permissions-api/ must carry X-CSRF: 1, except links the browser opens itself.
using System.Security.Claims;
using System.Text;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Antiforgery;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;

namespace WealthAdvisor.Server;

public static class BffEndpoints
{
    public const string MfaSetupPath = "/mfa-setup";

    /// <summary>
    /// 401 for a request to /bff/user, /api/... or /permissions-api/... without X-CSRF: 1, except
    /// at endpoints marked DisableAntiforgery() (links the browser opens itself).
    /// </summary>
    public static IApplicationBuilder UseCsrfHeaderCheck(this IApplicationBuilder app) => app.Use(async (context, next) =>
    {
        var path = context.Request.Path;
        var guarded = (path.StartsWithSegments("/bff/user") || path.StartsWithSegments("/api") || path.StartsWithSegments("/permissions-api"))
            && context.GetEndpoint()?.Metadata.GetMetadata<IAntiforgeryMetadata>() is not { RequiresValidation: false };
        if (guarded && context.Request.Headers["X-CSRF"] != "1")
        {
            context.Response.StatusCode = StatusCodes.Status401Unauthorized;
            return;
        }

        await next(context);
    });

    public static void MapBffEndpoints(this IEndpointRouteBuilder app)
    {
        app.MapGet("/bff/login", (string? returnUrl, Store store) =>
            Results.Content(LoginPage(store, SafeReturnUrl(returnUrl)), "text/html; charset=utf-8"));

        app.MapPost("/bff/login", async (HttpContext context, Store store) =>
        {
            var form = await context.Request.ReadFormAsync();
            var user = store.FindUser(form["userId"]);
            if (user is null)
            {
                return Results.BadRequest("Unknown user.");
            }

            var identity = new ClaimsIdentity(UserClaims(user, Guid.NewGuid().ToString("N")),
                CookieAuthenticationDefaults.AuthenticationScheme, "name", "role");
            await context.SignInAsync(CookieAuthenticationDefaults.AuthenticationScheme, new ClaimsPrincipal(identity));
            return Results.Redirect(SafeReturnUrl(form["returnUrl"]));
        });

        app.MapGet("/bff/user", (ClaimsPrincipal user) =>
            user.Identity?.IsAuthenticated == true
                ? Results.Json(user.Claims.Select(c => new { type = c.Type, value = c.Value }))
                : Results.Unauthorized());

        // The client sends ?sid=… (and &automaticRedirect=true after a timeout); any request signs out.
        app.MapGet("/bff/logout", async (HttpContext context) =>
        {
            await context.SignOutAsync(CookieAuthenticationDefaults.AuthenticationScheme);
            return Results.Redirect("/");
        });

        app.MapGet(MfaSetupPath, (ClaimsPrincipal user) =>
        {
            var name = user.FindFirst("name")?.Value ?? "You";
            return Results.Content(Page("Multi-factor authentication setup",
                $"<p>{Encode(name)} must set up multi-factor authentication before the dashboard can be shown.</p>" +
                "<p>This stand-in does not enrol devices: sign out and choose a user who signs in with MFA.</p>" +
                "<p><a href=\"/bff/logout\">Sign out</a></p>"), "text/html; charset=utf-8");
        });
    }

    public static List<Claim> UserClaims(SeedUser user, string sessionId)
    {
        var claims = new List<Claim>
        {
            new("sub", user.Id.ToString()),
            new("name", user.FullName),
            new("given_name", user.FirstName),
            new("family_name", user.LastName),
            new("email", user.Email),
            new("username", user.Username),
        };
        claims.AddRange(user.Roles.Select(role => new Claim("role", role)));
        claims.AddRange(new Claim[]
        {
            new("contactId", user.ContactId.ToString()),
            new("amr", user.Mfa ? "mfa" : "pwd"),
            new("idp", "local"),
            new("RequireMFA", user.RequireMfa ? "true" : "false"),
            new("mfa_setup_url", MfaSetupPath),
            new("sid", sessionId),
            new("bff:logout_url", "/bff/logout?sid=" + Uri.EscapeDataString(sessionId)),
        });
        return claims;
    }

    /// <summary>A local URL ("/…", not "//…" or "/\…"); anything else gives "/".</summary>
    public static string SafeReturnUrl(string returnUrl)
    {
        if (string.IsNullOrEmpty(returnUrl) || returnUrl[0] != '/')
        {
            return "/";
        }

        return returnUrl.Length > 1 && (returnUrl[1] == '/' || returnUrl[1] == '\\') ? "/" : returnUrl;
    }

    private static string LoginPage(Store store, string returnUrl)
    {
        var rows = new StringBuilder();
        lock (store.Sync)
        {
            foreach (var user in store.Users)
            {
                rows.Append("<li><button type=\"submit\" name=\"userId\" value=\"").Append(user.Id).Append("\">")
                    .Append("Sign in as ").Append(Encode(user.FullName)).Append("</button> ")
                    .Append(Encode($"{user.Username} · {string.Join(", ", user.Roles)} · {(user.Mfa ? "MFA" : "no MFA")}"))
                    .Append("</li>");
            }
        }

        return Page("Sign in (stand-in)",
            "<p>Choose a seeded user.</p>" +
            "<form method=\"post\" action=\"/bff/login\">" +
            $"<input type=\"hidden\" name=\"returnUrl\" value=\"{Encode(returnUrl)}\">" +
            $"<ul>{rows}</ul></form>");
    }

    private static string Page(string title, string body) =>
        "<!DOCTYPE html><html lang=\"en\"><head><meta charset=\"utf-8\">" +
        $"<title>{Encode(title)}</title>" +
        "<style>body{font-family:sans-serif;margin:2rem}li{margin:.5rem 0;list-style:none}button{min-width:16rem}</style>" +
        $"</head><body><h1>{Encode(title)}</h1>{body}</body></html>";

    private static string Encode(string text) => HtmlEncoder.Default.Encode(text ?? "");
}
