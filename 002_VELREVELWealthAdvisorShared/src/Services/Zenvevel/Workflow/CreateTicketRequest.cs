/*
 * Extends the base ticket request with optional uploaded form files, serialized under the "files"
 * key.
 */
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Http;


namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;

public record CreateTicketRequest : CreateTicketApiRequestBase
{
    [JsonPropertyName("files")]
    public IEnumerable<IFormFile>? Files { get; set; }
}
