using System.Text.Json.Serialization;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Commissions;

/// <summary>
///     A request to retrieve pending commissions for a set of professionals.
/// </summary>
public record PendingCommissionsRequest
{
    /// <summary>
    ///     Include pending items three years old or more, default is true.
    /// </summary>
    [JsonPropertyName("include_old_unpaid_items")]
    public bool IncludeOldUnpaidItems { get; init; } = true;
}
