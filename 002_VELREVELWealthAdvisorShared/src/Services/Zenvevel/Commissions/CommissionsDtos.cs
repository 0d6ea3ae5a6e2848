using System.IO;
using System.Text.Json.Serialization;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Commissions;

/// <summary>
/// Request for commission revenue summary.
/// </summary>
public record CommissionsRevenueRequest
{
    /// <summary>
    /// Start date for the revenue range in yyyy-MM-dd format.
    /// </summary>
    [JsonPropertyName("begin_date")]
    public string? BeginDate { get; init; }

    /// <summary>
    /// End date for the revenue range in yyyy-MM-dd format.
    /// </summary>
    [JsonPropertyName("end_date")]
    public string? EndDate { get; init; }

    /// <summary>
    /// Whether to include commissionless items.
    /// </summary>
    [JsonPropertyName("include_commissionless")]
    public bool IncludeCommissionless { get; init; } = false;

    /// <summary>
    /// Date type for the revenue calculation (e.g. 'paid_date').
    /// </summary>
    [JsonPropertyName("date_type")]
    public string DateType { get; init; } = RevenueDateType.PaidDate;
}

/// <summary>
/// Result containing commission statement information.
/// </summary>
public record CommissionStatementResult
{
    /// <summary>
    /// The file stream containing the commission statement.
    /// </summary>
    public Stream? FileStream { get; init; }

    /// <summary>
    /// The suggested filename for the statement.
    /// </summary>
    public string? FileName { get; init; }

    /// <summary>
    /// The pay period string.
    /// </summary>
    public string? PayPeriod { get; init; }
}

/// <summary>
/// Represents a date range for commission statements.
/// </summary>
public record DateRange
{
    /// <summary>
    /// The ID of the date range.
    /// </summary>
    [JsonPropertyName("id")]
    public int Id { get; init; }

    /// <summary>
    /// The display name (typically the pay period string).
    /// </summary>
    [JsonPropertyName("display_field")]
    public string? Display { get; init; }

    /// <summary>
    /// The value for API calls.
    /// </summary>
    [JsonPropertyName("value_field")]
    public string? Value { get; init; }

    /// <summary>
    /// The start date of the range.
    /// </summary>
    [JsonPropertyName("begin_date")]
    public DateTime BeginDate { get; init; }

    /// <summary>
    /// The end date of the range.
    /// </summary>
    [JsonPropertyName("end_date")]
    public DateTime EndDate { get; init; }

    /// <summary>
    /// Whether this date range is unavailable for commission statements.
    /// </summary>
    [JsonPropertyName("unavailable")]
    public bool Unavailable { get; init; } = false;

}

/// <summary>
/// Response containing a download link for commission statements.
/// </summary>
public record DownloadLinkResponseResult
{
    /// <summary>
    /// The download link URL.
    /// </summary>
    [JsonPropertyName("link")]
    public string? DownloadLink { get; init; }
}
