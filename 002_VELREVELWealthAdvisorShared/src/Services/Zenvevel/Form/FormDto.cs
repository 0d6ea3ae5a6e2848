/*
 * Carries one form file: its type, name, MIME type and contents as text.
 */
namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Form;

public record FormDto
{
    public string? Type { get; set; }
    public string? Filename { get; set; }
    public string? MimeType { get; set; }
    public string? FileContents { get; set; }
}
