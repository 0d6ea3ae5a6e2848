/*
 * Maps one custodian account entry, with its account number, custodian id and custodian name, onto
 * settable nullable string properties.
 */
using System.Text.Json.Serialization;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;
public record TicketCustodianAccount
{
    [JsonPropertyName("custodian_account_number")]
    public string? CustodianAccountNumber { get; set; }

    [JsonPropertyName("custodian_id")]
    public string? CustodianId { get; set; }

    [JsonPropertyName("custodian_name")]
    public string? CustodianName { get; set; }
}
