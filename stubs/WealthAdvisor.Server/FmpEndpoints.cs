// Stand-in for the portal's backend (not part of this project): the market data routes under
// api/Fmp/. retrievenextmarketevent is computed from the clock, the exchange's regular hours and
// the seeded holidays; retrievequotefull and retrievechartdata from the seeded quotes (the
// "dashboard" area): the price is the last of the day's prices, the change is against the
// previous close.
using VELREVEL.WealthAdvisor.Shared.Fmp;

namespace WealthAdvisor.Server;

public static class FmpEndpoints
{
    public static void MapFmpEndpoints(this IEndpointRouteBuilder app)
    {
        var fmp = app.MapGroup("/api/Fmp").RequireAuthorization();

        fmp.MapGet("/retrievenextmarketevent", (Store store, TimeProvider clock) =>
            MarketClock.NextMarketEvent(clock.GetUtcNow(), store.MarketHolidays));

        // ?Symbol=A&Symbol=B: one quote per known symbol, in the order asked.
        fmp.MapGet("/retrievequotefull", (string[] symbol, Store store) =>
        {
            lock (store.Sync)
            {
                var quotes = store.State<DashboardArea>("dashboard").Quotes;
                return symbol.Select(s => quotes.FirstOrDefault(q => q.Symbol == s)).Where(q => q is { Prices.Count: > 0 })
                    .Select(q =>
                    {
                        var change = q.Prices[^1] - q.PreviousClose;
                        return new FmpQuoteFull
                        {
                            name = q.Name,
                            price = q.Prices[^1],
                            change = Math.Round(change, 2),
                            changesPercentage = Math.Round(change / q.PreviousClose * 100, 2),
                        };
                    }).ToList();
            }
        });

        // The day's prices for the sparkline; none for an unknown symbol.
        fmp.MapGet("/retrievechartdata", (string symbol, Store store) =>
        {
            lock (store.Sync)
            {
                return store.State<DashboardArea>("dashboard").Quotes.FirstOrDefault(q => q.Symbol == symbol)?.Prices.ToList() ?? [];
            }
        });
    }
}

/// <summary>
/// Regular trading hours of a New York exchange: 9:30–16:00 America/New_York, Monday to Friday,
/// closed on the given holidays (no early closes).
/// </summary>
public static class MarketClock
{
    public static readonly TimeOnly Open = new(9, 30);
    public static readonly TimeOnly Close = new(16, 0);

    public static readonly TimeZoneInfo NewYork = FindNewYork();

    /// <summary>
    /// Whether the market is open at <paramref name="now"/>, and the next event in UTC: today's
    /// close when open, otherwise the next trading day's open (today's when before 9:30).
    /// </summary>
    public static FmpMarketCountdown NextMarketEvent(DateTimeOffset now, IEnumerable<DateOnly> holidays)
    {
        var closed = holidays as IReadOnlySet<DateOnly> ?? new HashSet<DateOnly>(holidays ?? []);
        var local = TimeZoneInfo.ConvertTime(now, NewYork);
        var today = DateOnly.FromDateTime(local.DateTime);
        var time = TimeOnly.FromDateTime(local.DateTime);

        bool IsTradingDay(DateOnly day) =>
            day.DayOfWeek is not (DayOfWeek.Saturday or DayOfWeek.Sunday) && !closed.Contains(day);

        if (IsTradingDay(today) && time >= Open && time < Close)
        {
            return new FmpMarketCountdown { IsMarketOpen = true, NextMarketEvent = ToUtc(today, Close) };
        }

        var day = IsTradingDay(today) && time < Open ? today : today.AddDays(1);
        while (!IsTradingDay(day))
        {
            day = day.AddDays(1);
        }

        return new FmpMarketCountdown { IsMarketOpen = false, NextMarketEvent = ToUtc(day, Open) };
    }

    private static DateTime ToUtc(DateOnly day, TimeOnly time) =>
        TimeZoneInfo.ConvertTimeToUtc(day.ToDateTime(time, DateTimeKind.Unspecified), NewYork);

    /// <summary>The system's zone, or (without time-zone data) US Eastern built from the 2007 US rules.</summary>
    private static TimeZoneInfo FindNewYork()
    {
        try
        {
            return TimeZoneInfo.FindSystemTimeZoneById("America/New_York");
        }
        catch (Exception e) when (e is TimeZoneNotFoundException or InvalidTimeZoneException)
        {
            var start = TimeZoneInfo.TransitionTime.CreateFloatingDateRule(new DateTime(1, 1, 1, 2, 0, 0), 3, 2, DayOfWeek.Sunday);
            var end = TimeZoneInfo.TransitionTime.CreateFloatingDateRule(new DateTime(1, 1, 1, 2, 0, 0), 11, 1, DayOfWeek.Sunday);
            var rule = TimeZoneInfo.AdjustmentRule.CreateAdjustmentRule(new DateTime(2007, 1, 1), DateTime.MaxValue.Date, TimeSpan.FromHours(1), start, end);
            return TimeZoneInfo.CreateCustomTimeZone("America/New_York", TimeSpan.FromHours(-5), "Eastern Time", "Eastern Standard Time", "Eastern Daylight Time", [rule]);
        }
    }
}
