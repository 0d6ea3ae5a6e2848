/*
 * Carries custodian account fields as read from JSON, all as nullable strings, including the id
 * that CustodianAccountDto.FromCustodianAccountItem converts to an int.
 */
using System.Text.Json.Serialization;


namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;

public record CustodianAccountItem
{
    [JsonPropertyName("custodian_account_id")]
    public string? CustodianAccountId { get; set; }

    [JsonPropertyName("custodian_name")]
    public string? CustodianName { get; set; }

    [JsonPropertyName("custodian_account_number")]
    public string? CustodianAccountNumber { get; set; }
}
