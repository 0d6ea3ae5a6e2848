/*
 * Defines the ticket shape exchanged as JSON and builds it from any TicketBase record.
 * FromTicketResponseItem converts the string id to an int and copies department and ticket type
 * into both flat strings and nested DTOs. It replaces null contact fields with empty strings and
 * turns the custodian-accounts text into a list through the regex below. HasNotes and HasDocuments
 * are computed from the timestamps, and Closed and Notes are left unset.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;
public record TicketDto
{
    /// <summary>
    /// Group 1 takes the text up to the first " (" and group 2 the text inside the parentheses,
    /// with an optional trailing &lt;br&gt;, so "A1 (X)&lt;br&gt;B2 (Y)" gives two matches, A1/X
    /// and B2/Y.
    /// </summary>
    private const string CustodianAccountsRegexPattern = @"(.*?)[ ][(](.*?)[)](?:<br>)?";

    [JsonPropertyName("id")]
    public int Id { get; set; }

    [JsonPropertyName("workgroup")]
    public string? Workgroup { get; set; }

    [JsonPropertyName("tickettype")]
    public string? TicketType { get; set; }

    [JsonPropertyName("opened")]
    public string? Opened { get; set; }

    [JsonPropertyName("closed")]
    public string? Closed { get; set; }

    [JsonPropertyName("priority")]
    public string? Priority { get; set; }

    [JsonPropertyName("details")]
    public string? Details { get; set; }

    [JsonPropertyName("phone")]
    public string? Phone { get; set; }

    [JsonPropertyName("ext")]
    public string? Ext { get; set; }

    [JsonPropertyName("email")]
    public string? Email { get; set; }

    [JsonPropertyName("last_note_timestamp")]
    public string? LastNoteTimestamp { get; set; }

    /// <summary>
    /// This is true whenever a note timestamp is present, even an empty one, and it has no setter
    /// to fill from input.
    /// </summary>
    [JsonPropertyName("has_notes")]
    public bool HasNotes
    {
        get
        {
            return LastNoteTimestamp is not null;
        }
    }

    [JsonPropertyName("last_document_timestamp")]
    public string? LastDocumentTimestamp { get; set; }

    [JsonPropertyName("has_documents")]
    public bool HasDocuments
    {
        get
        {
            return LastDocumentTimestamp is not null;
        }
    }

    [JsonPropertyName("notes")]
    public List<NoteDto>? Notes { get; set; }

    /// <summary>
    /// Documents and custodian accounts start as empty lists, while Notes starts as null.
    /// </summary>
    [JsonPropertyName("documents")]
    public List<DocumentApiResponseItem>? Documents { get; set; } = new List<DocumentApiResponseItem>();

    [JsonPropertyName("workgroupDto")]
    public GroupDto? WorkgroupDto { get; set; }

    [JsonPropertyName("tickettypeDto")]
    public TicketTypeDto? TicketTypeDto { get; set; }

    [JsonPropertyName("custodianaccountDto")]
    public List<CustodianAccountDto>? CustodianAccountDto { get; set; } = new();

    [JsonPropertyName("status")]
    public string? Status { get; set; }

    /// <summary>
    /// Generic over TicketBase so TicketResponseItem or any other subtype can be passed; only
    /// members declared on TicketBase are read.
    /// </summary>
    public static TicketDto FromTicketResponseItem<T>(T item)
        where T : TicketBase
    => new()
    {
        Id = ExtractId(item.Id),
        Workgroup = item.Department,
        WorkgroupDto = new GroupDto()
        {
            Id = item.DepartmentId,
            Name = item.Department,
        },
        TicketType = item.TicketType,
        TicketTypeDto = new TicketTypeDto()
        {
            Id = item.TicketTypeId,
            Name = item.TicketType,
        },
        Opened = item.DateOpened,
        Priority = item.Priority ?? string.Empty,
        Details = item.Details ?? string.Empty,
        Phone = item.Phone ?? string.Empty,
        Ext = item.Ext ?? string.Empty,
        Email = item.Email ?? string.Empty,
        LastNoteTimestamp = item.UserLastNoteTimestamp,
        LastDocumentTimestamp = item.LastDocumentTimestamp,
        CustodianAccountDto = ParseCustodianAccounts(item),
        Status = item.Status
    };

    /// <summary>
    /// A non-numeric or null id such as "abc" becomes 0 instead of throwing.
    /// </summary>
    private static int ExtractId(string id) => int.TryParse(id, out int result) ? result : 0;

    /// <summary>
    /// Reads whatever CustodianAccounts prints through ToString; a null value gives an empty string
    /// and so an empty list, and text without the " (…)" form also yields no entries.
    /// </summary>
    private static List<CustodianAccountDto> ParseCustodianAccounts(TicketBase item)
    => Regex
    .Matches(item.CustodianAccounts?.ToString() ?? string.Empty, CustodianAccountsRegexPattern)
    .Select(
        itemMatch => new CustodianAccountDto() {
            CustodianAccountNumber = itemMatch.Groups[1].ToString(),
            CustodianName = itemMatch.Groups[2].ToString()
        }
    )
    .ToList()
    ;
}
