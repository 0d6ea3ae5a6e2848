/*
 * Defines a token wrapper and a success, data and error response envelope, mapped to lowercase
 * JSON property names.
 */
using System.Text.Json.Serialization;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel;

public record DocumentToken(Guid? Token);

public record ZenvevelApiResponse<T>
{
    [JsonPropertyName("success")] public bool Success { get; set; }

    [JsonPropertyName("data")] public T? Data { get; set; }

    [JsonPropertyName("error")] public string? Error { get; set; }
}
