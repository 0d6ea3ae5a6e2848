/*
 * Turns one raw attachment result into a DTO with a real boolean success flag. It copies the entry
 * id and file name unchanged.
 */
using System.Text.Json.Serialization;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;

public class CreateTicketDocumentDto
{
  [JsonPropertyName("entry_id")]
  public int EntryId { get; set; }

  [JsonPropertyName("filename")]
  public string Filename { get; set; }

  [JsonPropertyName("success")]
  public bool Success { get; set; }

  public static CreateTicketDocumentDto FromCreateTicketApiResponseDocument(CreateTicketApiResponseDocument document)
  {
    return new CreateTicketDocumentDto
    {
      Success = document.Success == "true",
      EntryId = document.EntryId,
      Filename = document.Filename
    };
  }
}
