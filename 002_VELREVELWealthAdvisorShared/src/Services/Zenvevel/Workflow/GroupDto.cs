/*
 * Maps a JSON group object onto three nullable string properties, so missing keys deserialize as
 * null.
 */
using System.Text.Json.Serialization;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;
public record GroupDto
{
    [JsonPropertyName("id")]
    public string? Id { get; set; }

    [JsonPropertyName("name")]
    public string? Name { get; set; }

    [JsonPropertyName("active")]
    public string? Active { get; set; }
}
