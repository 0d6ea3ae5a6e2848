/*
 * Describes one document in an API response: a numeric id, a name, and the date added kept as
 * unparsed text.
 */
using System.Text.Json.Serialization;


namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;

public record DocumentApiResponseItem
{
    [JsonPropertyName("id")]
    public int Id { get; set; }

    [JsonPropertyName("name")]
    public string? Name { get; set; }

    [JsonPropertyName("date_added")]
    public string? DateAdded { get; set; }
}
