// Stand-in for the portal's backend (not part of this project): the dashboard alert text at
// DashboardAlertUrl + "/garvolin" (the client's setting is "dashboard-alert"), and the seed's
// "dashboard" area, which also holds the quotes and price history the Fmp routes serve.
namespace WealthAdvisor.Server;

public static class DashboardEndpoints
{
    public static void MapDashboardEndpoints(this IEndpointRouteBuilder app)
    {
        // Plain text; an empty text means no banner.
        app.MapGet("/dashboard-alert/garvolin", (Store store) =>
        {
            lock (store.Sync)
            {
                return Results.Text(store.State<DashboardArea>("dashboard").AlertText ?? "", "text/plain");
            }
        });
    }
}

public sealed class DashboardArea
{
    public string AlertText { get; set; } = "";

    public List<SeedQuote> Quotes { get; set; } = new();
}

/// <summary>A symbol's previous close and today's one-minute prices, oldest first; the last is the current price.</summary>
public sealed class SeedQuote
{
    public string Symbol { get; set; } = "";
    public string Name { get; set; } = "";
    public double PreviousClose { get; set; }
    public List<double> Prices { get; set; } = new();
}
