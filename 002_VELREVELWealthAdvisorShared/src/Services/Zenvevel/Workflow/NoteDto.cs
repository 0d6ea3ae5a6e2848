/*
 * Maps a JSON note object onto nullable string properties. The hour and charge figures stay as
 * text and are not parsed into numbers here.
 */
using System.Text.Json.Serialization;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;
public record NoteDto
{
    [JsonPropertyName("id")]
    public string? Id { get; set; }

    [JsonPropertyName("date")]
    public string? Date { get; set; }

    [JsonPropertyName("entered_by")]
    public string? EnteredBy { get; set; }

    [JsonPropertyName("note_type")]
    public string? NoteType { get; set; }

    [JsonPropertyName("note")]
    public string? Note { get; set; }

    /// <summary>
    /// The JSON key "public" binds to IsPublic, and its value is kept as a string rather than a
    /// bool.
    /// </summary>
    [JsonPropertyName("public")]
    public string? IsPublic { get; set; }

    [JsonPropertyName("fixed_hours")]
    public string? FixedHours { get; set; }

    [JsonPropertyName("fixed_charge")]
    public string? FixedCharge { get; set; }

    [JsonPropertyName("billable_hours")]
    public string? BillableHours { get; set; }

    [JsonPropertyName("working_hours")]
    public string? WorkingHours { get; set; }
}
