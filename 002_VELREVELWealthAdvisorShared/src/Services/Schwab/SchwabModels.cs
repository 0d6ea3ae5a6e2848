/*
 * Holds the authorization callback's code and state, and an authorization URL response.
 */
namespace VELREVEL.WealthAdvisor.Shared.Services.Schwab;

public record SchwabAuthorizeAppCallbackRequest
{
    public string? Code { get; init; }
    public string? State { get; init; }
}

public record SchwabAuthUrlResponse(string AuthorizationUrl);
