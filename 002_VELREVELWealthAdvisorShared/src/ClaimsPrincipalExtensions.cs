using System.Security.Claims;
using System.Text.Json;

namespace VELREVEL.WealthAdvisor.Shared;

public static class ClaimsPrincipalExtensions {
    /// <summary>
    /// Gets the user's identifier from the claims
    /// </summary>
    /// <exception cref="Exception">When the "sub" claim is not found</exception>
    /// <returns>The user id as a string</returns>
    public static string GetUserId(this ClaimsPrincipal claimsPrincipal) {
        // Throws instead of returning null, so callers can rely on a non-null id.
        var userId = claimsPrincipal.FindFirst(claim => claim.Type == "sub")?.Value;
        if(userId == null){
            throw new Exception("ClaimsPrincipal has no sub claim");
        }

        return userId;
    }

    public static string FindFirstValue(this ClaimsPrincipal principal, string claimType) {
        if (principal == null) {
            throw new ArgumentNullException(nameof(principal));
        }

        // Returns null when the claim is absent; only a null principal throws.
        var claim = principal.FindFirst(claimType);
        return claim?.Value;
    }


    /// <summary>
    /// Gets the logout url
    /// </summary>
    /// <exception cref="Exception">When the "bff:logout_url" claim is not found</exception>
    /// <returns>The url as a string</returns>
    public static string GetLogoutUrl(this ClaimsPrincipal claimsPrincipal) {
        var logoutUrl = claimsPrincipal.FindFirst("bff:logout_url")?.Value;
        if(logoutUrl == null){
            throw new Exception("ClaimsPrincipal has no bff:logout_url claim");
        }

        return logoutUrl;
    }

    /// <summary>
    /// Gets an array of roles for the user, if any
    /// </summary>
    public static string[] GetRoles(this ClaimsPrincipal claimsPrincipal) {
        // Only the first role claim is read, so several roles must arrive as one JSON array value
        // inside it.
        var rolesClaim = claimsPrincipal.FindFirst(claim => claim.Type == "role");
        
        if(rolesClaim == null || string.IsNullOrWhiteSpace(rolesClaim.Value)) {
            return System.Array.Empty<string>();
        }

        //user has one role
        if(!rolesClaim.Value.StartsWith("[")) {
            return [rolesClaim.Value];
        }

        // A value starting with [ that is not valid JSON throws JsonException; a JSON null yields
        // an empty array.
        return JsonSerializer.Deserialize<string[]>(rolesClaim.Value) ?? [];
    }

}
