/*
 * Turns a string API response into a success flag and one message, Data on success and Error on
 * failure; a null response counts as failure.
 */
using System.Diagnostics.CodeAnalysis;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel;

public record ZenvevelGenericStringDataResult
{
    [DisallowNull]
    public bool Success { get; init; }
    public string? Message { get; init; }

    public static ZenvevelGenericStringDataResult FromResponse(ZenvevelApiResponse<string> response)
    {
        var success = response?.Success ?? false;
        return new ZenvevelGenericStringDataResult
        {
            Success = success,
            Message = !success ? response?.Error : response?.Data
        };
    }
}
