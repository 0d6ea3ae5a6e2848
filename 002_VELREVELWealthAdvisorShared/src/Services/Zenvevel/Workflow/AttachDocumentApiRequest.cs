/*
 * Builds the JSON body for attaching documents to a ticket. Each browser or form upload is read
 * fully into memory, its name passed through SanitizeFileName, and its bytes Base64-encoded into
 * file_contents. The outer record carries the snake_case ticket_id, update_type and data list that
 * the JSON attributes name.
 */
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Http;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;

public record AttachDocumentApiRequest
{
    [JsonPropertyName("ticket_id")]
    public string ticket_id { get; set; }

    [JsonPropertyName("update_type")]
    public string update_type { get; set; }
    
    [JsonPropertyName("data")]
    public List<AttachDocumentApiRequestFile> data { get; set; }
}

public record AttachDocumentApiRequestFile
{
    /// <summary>
    /// Passed to OpenReadStream as the largest size allowed for browser files, about 30 MB; the
    /// IFormFile overload does not pass it.
    /// </summary>
    const int MaxFileSize = 30000000;

    [JsonPropertyName("file_name")]
    public string file_name { get; set; }

    [JsonPropertyName("file_contents")]
    public string file_contents { get; set; }

    public static async Task<AttachDocumentApiRequestFile> FromFile(IBrowserFile file)
    {
        await using var reader = file.OpenReadStream(MaxFileSize);
        var buffer = new byte[reader.Length];
        var contentLength = 0;
        int read;
        // ReadAsync may return fewer bytes than asked for, so the loop keeps reading until the
        // buffer is full or the stream returns 0. Only the first contentLength bytes are then
        // encoded.
        while (contentLength < buffer.Length
               && (read = await reader.ReadAsync(buffer.AsMemory(contentLength, buffer.Length - contentLength))) > 0)
            contentLength += read;
        return new AttachDocumentApiRequestFile
        {
            file_name = ZenvevelServices.SanitizeFileName(file.Name),
            file_contents = Convert.ToBase64String(buffer, 0, contentLength)
        };
    }

    public static async Task<AttachDocumentApiRequestFile> FromFile(IFormFile file)
    {
        await using var reader = file.OpenReadStream();
        var buffer = new byte[reader.Length];
        var contentLength = 0;
        int read;
        // Same fill loop as for browser files: a 10-byte file read as 6 then 4 bytes ends with
        // contentLength 10.
        while (contentLength < buffer.Length
               && (read = await reader.ReadAsync(buffer.AsMemory(contentLength, buffer.Length - contentLength))) > 0)
            contentLength += read;
        return new AttachDocumentApiRequestFile
        {
            file_name = ZenvevelServices.SanitizeFileName(file.FileName),
            file_contents = Convert.ToBase64String(buffer, 0, contentLength)
        };
    }
}
