// Stand-in for the portal's backend (not part of this project): the SSO token routes under api/SSO/
// and the partner sites they post to. api/SSO/{provider}sso returns an SsoResponseDTO whose
// assertion (base64 JSON) names the signed-in user, the provider and the request; the partner page
// POST /partner/{provider}/sso reads the posted form and shows who was signed in where;
// /partner/{provider}/login and /partner/{provider}/logo.svg stand in for the provider's own
// login page and logo.
using System.Security.Claims;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;

namespace WealthAdvisor.Server;

public static class SsoEndpoints
{
    /// <summary>The route names the client's GarvolinSsoService maps each provider to.</summary>
    public static readonly Dictionary<string, SingleSignOnProvider> Routes = new(StringComparer.OrdinalIgnoreCase)
    {
        ["redoaksso"] = SingleSignOnProviders.RedOak,
        ["schwabsso"] = SingleSignOnProviders.Schwab,
        ["zenvevelsso"] = SingleSignOnProviders.Zenvevel,
        ["questcesso"] = SingleSignOnProviders.QuestCe,
        ["docupacesso"] = SingleSignOnProviders.Docupace,
        ["pershingsso"] = SingleSignOnProviders.Pershing,
        ["blackdiamondsso"] = SingleSignOnProviders.BlackDiamond,
        ["wovesso"] = SingleSignOnProviders.Wove,
        ["fidelitysso"] = SingleSignOnProviders.Fidelity,
    };

    private static readonly string[] RequestFields = ["request", "id", "alertId", "subAccount"];

    private static readonly JsonSerializerOptions Pretty = new() { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public static void MapSsoEndpoints(this IEndpointRouteBuilder app)
    {
        app.MapGet("/api/SSO/{route}", (string route, HttpRequest request, ClaimsPrincipal caller, Store store, TimeProvider clock) =>
        {
            var user = store.FindUser(caller.FindFirst("sub")?.Value);
            if (!Routes.TryGetValue(route, out var provider) || user is null)
            {
                return Results.NotFound();
            }

            var fields = RequestFields.Where(f => !string.IsNullOrEmpty(request.Query[f]))
                .ToDictionary(f => f, f => request.Query[f].ToString());
            string ssoUsername;
            lock (store.Sync)
            {
                ssoUsername = user.SsoAccounts.FirstOrDefault(a => a.SingleSignOnProviderId == provider.Id)?.SingleSignOnUsername;
            }

            var assertion = new Dictionary<string, object>
            {
                ["provider"] = provider.Name,
                ["userId"] = user.Id,
                ["username"] = user.Username,
                ["name"] = user.FullName,
                ["email"] = user.Email,
                ["ssoUsername"] = ssoUsername,
                ["request"] = fields,
                ["issued"] = clock.GetUtcNow(),
            };
            var raw = JsonSerializer.Serialize(assertion);
            var pretty = JsonSerializer.Serialize(assertion, Pretty);
            var relayState = string.Join("&", fields.Select(f => $"{f.Key}={Uri.EscapeDataString(f.Value)}"));
            return Results.Ok(new SsoResponseDTO
            {
                EndpointUrl = $"/partner/{PartnerName(provider)}/sso",
                RelayState = relayState,
                RawAssertion = raw,
                PrettyAssertion = pretty,
                EncodedRawAssertion = Convert.ToBase64String(Encoding.UTF8.GetBytes(raw)),
                EncodedPrettyAssertion = Convert.ToBase64String(Encoding.UTF8.GetBytes(pretty)),
                InputParameters = new Dictionary<string, string>(fields) { ["RelayState"] = relayState },
            });
        }).RequireAuthorization();

        var partner = app.MapGroup("/partner/{provider}");

        partner.MapPost("/sso", async (string provider, HttpContext context) =>
        {
            var form = await context.Request.ReadFormAsync();
            var assertion = Decode(form["SAMLResponse"]);
            string Read(string key) => assertion?.TryGetProperty(key, out var value) == true ? value.ToString() : "";
            var who = assertion is null
                ? "<p>No readable assertion was posted: nobody is signed in.</p>"
                : $"<p><strong>{Encode(Read("name"))}</strong> ({Encode(Read("username"))}, {Encode(Read("email"))}) " +
                  $"is signed in to <strong>{Encode(Read("provider"))}</strong> as <strong>{Encode(Read("ssoUsername"))}</strong>.</p>" +
                  $"<p>Relay state: <code id=\"relay-state\">{Encode(string.IsNullOrEmpty(form["RelayState"]) ? "(none)" : form["RelayState"].ToString())}</code></p>";
            var rows = string.Concat(form.Select(f => $"<tr><th>{Encode(f.Key)}</th><td><code>{Encode(f.Value)}</code></td></tr>"));
            return Results.Content(Page($"{DisplayName(provider)} (stand-in partner site)",
                who + $"<h2>Posted form</h2><table>{rows}</table>" +
                (assertion is null ? "" : $"<h2>Assertion</h2><pre>{Encode(JsonSerializer.Serialize(assertion, Pretty))}</pre>")),
                "text/html; charset=utf-8");
        });

        partner.MapGet("/login", (string provider) => Results.Content(Page($"{DisplayName(provider)} login (stand-in)",
            $"<p>This stands in for the sign-in page of {Encode(DisplayName(provider))}.</p>" +
            "<form><p><label>Username <input name=\"username\"></label></p>" +
            "<p><label>Password <input name=\"password\" type=\"password\"></label></p>" +
            "<p><button type=\"button\" disabled>Sign in</button></p></form>"), "text/html; charset=utf-8"));

        partner.MapGet("/logo.svg", (string provider) =>
        {
            var name = Encode(DisplayName(provider));
            return Results.Content(
                "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"240\" height=\"80\" viewBox=\"0 0 240 80\">" +
                "<rect width=\"240\" height=\"80\" rx=\"8\" fill=\"#1d3b5a\"/>" +
                $"<text x=\"120\" y=\"48\" font-family=\"sans-serif\" font-size=\"24\" fill=\"#fff\" text-anchor=\"middle\">{name}</text></svg>",
                "image/svg+xml");
        });
    }

    /// <summary>The provider's name as a path segment ("Red Oak" → "RedOak").</summary>
    private static string PartnerName(SingleSignOnProvider provider) => provider.Name.Replace(" ", "");

    /// <summary>The provider's own name for a path segment, or the segment itself for a partner with no SSO.</summary>
    private static string DisplayName(string segment) =>
        SingleSignOnProviders.All.FirstOrDefault(p => string.Equals(PartnerName(p), segment, StringComparison.OrdinalIgnoreCase))?.Name ?? segment;

    private static JsonElement? Decode(string base64)
    {
        try
        {
            return JsonSerializer.Deserialize<JsonElement>(Convert.FromBase64String(base64 ?? ""));
        }
        catch (Exception e) when (e is FormatException or JsonException)
        {
            return null;
        }
    }

    private static string Page(string title, string body) =>
        "<!DOCTYPE html><html lang=\"en\"><head><meta charset=\"utf-8\">" +
        $"<title>{Encode(title)}</title>" +
        "<style>body{font-family:sans-serif;margin:2rem}th{text-align:left;padding-right:1rem}td{word-break:break-all}pre{background:#f4f4f4;padding:1rem}</style>" +
        $"</head><body><h1>{Encode(title)}</h1>{body}</body></html>";

    private static string Encode(string text) => HtmlEncoder.Default.Encode(text ?? "");
}
