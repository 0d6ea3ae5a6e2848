/*
 * Pairs a file name with its data as text; both must be set when the record is created.
 */
using System.Text.Json.Serialization;


namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;

public record DocumentItem
{
    [JsonPropertyName("filename")]
    public required string Filename { get; init; }

    [JsonPropertyName("data")]
    public required string Data { get; init; }
}
