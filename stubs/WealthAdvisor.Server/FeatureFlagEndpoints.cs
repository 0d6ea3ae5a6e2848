// Stand-in for the portal's backend (not part of this project): the feature-flag routes, both read
// from the seeded flags. Anonymous callers are allowed: the client asks before anyone signs in.
namespace WealthAdvisor.Server;

public static class FeatureFlagEndpoints
{
    public static void MapFeatureFlagEndpoints(this IEndpointRouteBuilder app)
    {
        // [{"key":"flag-key","value":"true"}, ...], added by the client's Program to its configuration.
        // The back-office stand-in is served here too, so ZenvevelConfig:ApiBaseUrl is this server's
        // own address.
        app.MapGet("/api/FeatureFlagConfiguration", (Store store, HttpRequest request) =>
        {
            lock (store.Sync)
            {
                return store.Flags.Select(f => new { key = f.Key, value = f.Value ? "true" : "false" })
                    .Append(new { key = "ZenvevelConfig:ApiBaseUrl", value = $"{request.Scheme}://{request.Host}{request.PathBase}/" })
                    .ToList();
            }
        }).AllowAnonymous();

        // The LaunchDarkly all-flags object: {"flag-key": true, ..., "$flagsState": {...}, "$valid": true}.
        app.MapGet("/api/featureflagconfiguration/all", (Store store) =>
        {
            var all = new Dictionary<string, object>();
            var states = new Dictionary<string, object>();
            lock (store.Sync)
            {
                foreach (var (key, on) in store.Flags)
                {
                    all[key] = on;
                    states[key] = new { variation = on ? 0 : 1, version = 1 };
                }
            }

            all["$flagsState"] = states;
            all["$valid"] = true;
            return all;
        }).AllowAnonymous();
    }
}
