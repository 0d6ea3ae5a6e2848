using Microsoft.JSInterop;

namespace VELREVEL.WealthAdvisor.Client.Services.Schwab;

/// <summary>
/// Manages the user's OAuth-style authorization with Schwab from the browser.
/// </summary>
public interface ISchwabAuthClientService
{
    /// <summary>
    /// Checks whether the current user has granted GARVOLIN access to their Schwab account.
    /// </summary>
    /// <returns>True if access has been granted; false otherwise.</returns>
    Task<bool> HasUserGrantedAccessAsync();

    /// <summary>
    /// Gets the authorization URL building it from appsettings values.
    /// </summary>
    /// <returns>The string of the Schwab authorization's url.</returns>
    /// <exception cref="SchwabAuthClientException">When BuildAuthUrl fails to process all appsettings configuration.</exception>
    Task<string> GetAuthorizationUrlAsync();

    /// <summary>
    /// Handles the authorization callback from the external service by calling Token Service to generate tokens for the user.
    /// </summary>
    /// <param name="authCode">The authorization code provided by the external service.</param>
    /// <param name="state">A unique state validation key received as an http parameter. It is the "state" value.</param>
    Task HandleAuthCallbackAsync(string? authCode, string? state);

    /// <summary>
    /// Clears the local cache stored in the browser. It is quite useful when Schwab tokens are obsolete.
    /// </summary>
    Task ClearCacheAsync();
}
