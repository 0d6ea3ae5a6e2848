using System.Text.Json.Serialization;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Commissions;

/// <summary>
/// Individual statement line item from the Zenvevel API.
/// Each statement has a name (pay period), RepId, and PayId.
/// </summary>
public record AvailableStatement
{
    /// <summary>
    /// The pay period display string (e.g., "11/2/2025 - 11/8/2025").
    /// </summary>
    [JsonPropertyName("name")]
    public string? Name { get; init; }

    /// <summary>
    /// The pay period label.
    /// </summary>
    [JsonPropertyName("pay_period")]
    public string? PayPeriod { get; init; }

    /// <summary>
    /// Representative ID as string.
    /// </summary>
    [JsonPropertyName("rep_id")]
    public string? RepId { get; init; }

    /// <summary>
    /// Pay ID as string.
    /// </summary>
    [JsonPropertyName("pay_id")]
    public string? PayId { get; init; }
}
