using System.Text.Json.Serialization;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Commissions;

/// <summary>
///     A record of pending commissions for a professional.
/// </summary>
public record PendingCommissions
{
    /// <summary>
    ///     The total amount of pending commissions.
    /// </summary>
    [JsonPropertyName("total")]
    public decimal Total { get; init; }

    /// <summary>
    ///     The pay period for the pending commissions.
    /// </summary>
    [JsonPropertyName("pay_period")]
    public string PayPeriod { get; init; }
}
