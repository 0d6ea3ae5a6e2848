/*
 * Maps one attach-document JSON result: a success flag kept as text, and a filename.
 */
using System.Text.Json.Serialization;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;

public record AttachDocumentApiResponseDocument
{
    [JsonPropertyName("success")]
    public string Success { get; set; }

    [JsonPropertyName("filename")]
    public string Filename { get; set; }

    /// <summary>
    /// Only the exact text true counts; True, null or any other text gives false.
    /// </summary>
    [JsonIgnore]
    public bool IsSuccess => Success == "true";
}
