/*
 * Holds the JSON fields that ticket records share, as nullable init-only properties. Their values
 * are set during deserialization or object initialization and cannot be changed afterward. The
 * record is abstract, so only derived records are created, and they inherit these mappings.
 */
using System.Text.Json.Serialization;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;
public abstract record TicketBase
{
    [JsonPropertyName("id")]
    public string? Id { get; init; }

    [JsonPropertyName("email")]
    public string? Email { get; init; }

    [JsonPropertyName("date_opened")]
    public string? DateOpened { get; init; }

    [JsonPropertyName("department")]
    public string? Department { get; init; }

    [JsonPropertyName("department_id")]
    public string? DepartmentId { get; init; }

    [JsonPropertyName("details")]
    public string? Details { get; init; }

    [JsonPropertyName("ext")]
    public string? Ext { get; init; }

    [JsonPropertyName("last_document_timestamp")]
    public string? LastDocumentTimestamp { get; init; }

    [JsonPropertyName("phone")]
    public string? Phone { get; init; }

    [JsonPropertyName("priority")]
    public string? Priority { get; init; }

    [JsonPropertyName("status")]
    public string? Status { get; init; }

    [JsonPropertyName("ticket_type_id")]
    public string? TicketTypeId { get; init; }

    [JsonPropertyName("ticket_type")]
    public string? TicketType { get; init; }

    [JsonPropertyName("user_last_note_timestamp")]
    public string? UserLastNoteTimestamp { get; init; }

    /// <summary>
    /// Because this is typed as object, System.Text.Json keeps the custodian_accounts value as a
    /// JsonElement instead of mapping it to TicketCustodianAccount, so callers inspect its shape
    /// themselves.
    /// </summary>
    [JsonPropertyName("custodian_accounts")]
    public object? CustodianAccounts { get; init; }
}
