// Stand-in for the portal's backend (not part of this project): the advisors' updates feed
// (public/updates/advisors/updates.json, seeded under "importantUpdates", with a thumbnail and a page
// per update) and the developer pages' api/dev/token and api/dev/debug, read from the caller's
// sign-in session.
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using Microsoft.AspNetCore.Authentication;
using VELREVEL.WealthAdvisor.Shared;

namespace WealthAdvisor.Server;

public static class PortalEndpoints
{
    private static readonly byte[] TokenKey = RandomNumberGenerator.GetBytes(32);

    public static void MapPortalEndpoints(this IEndpointRouteBuilder app)
    {
        var updates = app.MapGroup("/public/updates");

        updates.MapGet("/advisors/updates.json", (Store store) =>
        {
            lock (store.Sync)
            {
                return store.State<List<CardDocument>>("importantUpdates").ToList();
            }
        });

        updates.MapGet("/thumbnails/{name}.svg", (string name, Store store) =>
        {
            var card = FindCard(store, $"public/updates/thumbnails/{name}.svg", c => c.ThumbnailBlob);
            return card is null ? Results.NotFound() : Results.Content(
                "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"320\" height=\"180\" viewBox=\"0 0 320 180\">" +
                "<rect width=\"320\" height=\"180\" fill=\"#00549F\"/><rect y=\"140\" width=\"320\" height=\"40\" fill=\"#051d43\"/>" +
                $"<text x=\"160\" y=\"90\" font-family=\"sans-serif\" font-size=\"18\" fill=\"#fff\" text-anchor=\"middle\">{Encode(card.DisplayName)}</text></svg>",
                "image/svg+xml");
        });

        updates.MapGet("/documents/{name}", (string name, Store store) =>
        {
            var card = FindCard(store, $"public/updates/documents/{name}", c => c.Url);
            return card is null ? Results.NotFound() : Results.Content(
                "<!DOCTYPE html><html lang=\"en\"><head><meta charset=\"utf-8\">" +
                $"<title>{Encode(card.DisplayName)}</title><style>body{{font-family:sans-serif;margin:2rem}}</style></head><body>" +
                $"<h1>{Encode(card.DisplayName)}</h1><p>This page stands in for the update document.</p>" +
                $"<p><img src=\"/{Encode(card.ThumbnailBlob)}\" alt=\"\"></p></body></html>", "text/html; charset=utf-8");
        });

        var dev = app.MapGroup("/api/dev").RequireAuthorization();

        // {expires, accessToken}: a token signed for this server's run, carrying the session's claims.
        dev.MapGet("/token", async (HttpContext context) =>
        {
            var session = await context.AuthenticateAsync();
            var expires = session.Properties!.ExpiresUtc ?? DateTimeOffset.UtcNow;
            return new { expires, accessToken = SignToken(session.Principal!, expires) };
        });

        // {properties: {key: value}, claims: [{key, value}]} of the session.
        dev.MapGet("/debug", async (HttpContext context) =>
        {
            var session = await context.AuthenticateAsync();
            return new
            {
                properties = session.Properties!.Items,
                claims = session.Principal!.Claims.Select(c => new KeyValuePair<string, string>(c.Type, c.Value)).ToList(),
            };
        });
    }

    private static CardDocument FindCard(Store store, string path, Func<CardDocument, string> field)
    {
        lock (store.Sync)
        {
            return store.State<List<CardDocument>>("importantUpdates").FirstOrDefault(c => field(c) == path);
        }
    }

    private static string SignToken(ClaimsPrincipal user, DateTimeOffset expires)
    {
        var payload = user.Claims.GroupBy(c => c.Type).ToDictionary(g => g.Key,
            g => g.Count() == 1 ? (object)g.First().Value : g.Select(c => c.Value).ToArray());
        payload["exp"] = expires.ToUnixTimeSeconds();
        var unsigned = Base64Url(JsonSerializer.SerializeToUtf8Bytes(new { alg = "HS256", typ = "JWT" })) + "." +
                       Base64Url(JsonSerializer.SerializeToUtf8Bytes(payload));
        return unsigned + "." + Base64Url(HMACSHA256.HashData(TokenKey, Encoding.ASCII.GetBytes(unsigned)));
    }

    private static string Base64Url(byte[] bytes) => Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    private static string Encode(string text) => HtmlEncoder.Default.Encode(text ?? "");
}
