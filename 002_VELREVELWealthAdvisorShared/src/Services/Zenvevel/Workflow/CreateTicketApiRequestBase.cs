/*
 * Holds the snake_case create-ticket fields shared by API request payloads. Each JsonPropertyName
 * pins the wire name, so renaming a C# property does not change the JSON key it uses.
 */
using System.Text.Json.Serialization;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;

public record CreateTicketApiRequestBase
{
  /// <summary>
  /// Every field is nullable, so with default System.Text.Json options an unset value is written as
  /// a JSON null rather than being omitted.
  /// </summary>
  [JsonPropertyName("advisor_rep_code")]
  public string? advisor_rep_code { get; set; }

  [JsonPropertyName("priority")]
  public string? priority { get; set; }

  [JsonPropertyName("phone")]
  public string? phone { get; set; }

  [JsonPropertyName("ext")]
  public string? ext { get; set; }

  [JsonPropertyName("email")]
  public string? email { get; set; }

  [JsonPropertyName("re")]
  public string? re { get; set; }

  [JsonPropertyName("details")]
  public string? details { get; set; }

  [JsonPropertyName("workgroup")]
  public string? workgroup { get; set; }

  [JsonPropertyName("ticket_type")]
  public string? ticket_type { get; set; }

  [JsonPropertyName("people_linked")]
  public string? people_linked { get; set; }

  /// <summary>
  /// Both account identifiers are integers, not strings, so the JSON carries them as numbers.
  /// </summary>
  [JsonPropertyName("account_id")]
  public int? account_id { get; set; }

  [JsonPropertyName("custodian_account_id")]
  public int? custodian_account_id { get; set; }
}
