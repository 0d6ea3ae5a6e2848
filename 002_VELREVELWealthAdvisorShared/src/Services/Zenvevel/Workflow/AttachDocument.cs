/*
 * Holds the request and result shapes for attaching uploaded form files to a ticket. The request
 * carries a ticket id and the files. The result types report overall success, an error text and a
 * per-file outcome, with lowercase JSON names. The aliases below bind the JSON type names that
 * both libraries define to System.Text.Json, so the JsonPropertyName attributes apply when
 * System.Text.Json serializes these types.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.Net.Http.Headers;
using System.Text.Json.Serialization;

// Aliases to avoid conflicts with other namespaces
using JsonSerializer = System.Text.Json.JsonSerializer;
using JsonNamingPolicy = System.Text.Json.JsonNamingPolicy;
using JsonPropertyNameAttribute = System.Text.Json.Serialization.JsonPropertyNameAttribute;
using JsonIgnoreAttribute = System.Text.Json.Serialization.JsonIgnoreAttribute;
using JsonConverterAttribute = System.Text.Json.Serialization.JsonConverterAttribute;
using IFormFile = Microsoft.AspNetCore.Http.IFormFile;
using ObjectExtensions = VELREVEL.WealthAdvisor.Shared.Extensions.ObjectExtensions;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;


public record AttachFormFilesDocumentRequest
{
    /// <summary>
    /// The constructor's empty list is replaced, because the required modifier forces every object
    /// initializer to assign Files as well.
    /// </summary>
    public AttachFormFilesDocumentRequest()
    {
        Files = new List<IFormFile>();
    }

    /// <summary>
    /// [Required] is checked by data-annotation validation, apart from the compile-time required
    /// modifier. For Files it rejects only null, so an empty list passes.
    /// </summary>
    [Required]
    public required string TicketId { get; init; }

    [Required]
    public required List<IFormFile> Files { get; init; }
}
/// <summary>
/// Success stays false unless it is set. Error and Documents stay null when not assigned, since
/// they have no initializer.
/// </summary>
public class AttachDocumentDto
{
    [JsonPropertyName("success")]
    public bool Success { get; set; } = false;

    [JsonPropertyName("error")]
    public string Error { get; set; }

    [JsonPropertyName("documents")]
    public List<AttachDocumentItemDto> Documents { get; set; }
}
/// <summary>
/// Init-only, so each file's outcome is fixed when the item is built.
/// </summary>
public class AttachDocumentItemDto
{

    [JsonPropertyName("filename")]
    public string Filename { get; init; }

    [JsonPropertyName("success")]
    public bool Success { get; init; } = false;
}
public record AttachDocumentApiResponseData
{
    /// <summary>
    /// A payload without "documents" keeps this empty list instead of null, because
    /// System.Text.Json only assigns properties present in the JSON.
    /// </summary>
    public AttachDocumentApiResponseData()
    {
        Documents = new List<AttachDocumentApiResponseDocument>();
    }

    [JsonPropertyName("documents")]
    public List<AttachDocumentApiResponseDocument> Documents { get; set; }
}
