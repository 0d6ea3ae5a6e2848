/*
 * Decides whether a claims identity is internal. It gathers role claims of both claim types,
 * expands JSON-array values into separate roles, and returns true when any role is ALL-Associates
 * or BB_SUPERADMIN, ignoring case.
 */
using System.Security.Claims;
using System.Text.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace VELREVEL.WealthAdvisor.Shared.Services;

public class IsInternalUserService : IIsInternalUserService
{
    public bool IsInternalUser(ClaimsIdentity identity)
    {
        // Every claim of either role type is read.
        var roleClaims = identity.Claims.Where(c => c.Type == ClaimTypes.Role || c.Type == "role").ToList();

        if (roleClaims.Count == 0)
        {
            return false;
        }

        // A value that is not a JSON array counts as one role; for example, "BB_SUPERADMIN" stays
        // whole, while ["a","b"] yields two roles.
        var roles = roleClaims.SelectMany(roleClaim => FromJson(roleClaim.Value) ?? new List<string> { roleClaim.Value });

        var internalRoles = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            {
                "ALL-Associates",
                "BB_SUPERADMIN"
            };
        
        return roles.Any(r => internalRoles.Contains(r));
    }

    /// <summary>
    /// Only Newtonsoft's JsonReaderException becomes null; any other exception propagates to the
    /// caller.
    /// </summary>
    private List<string> FromJson(string roles)
    {
        try
        {
            return JArray.Parse(roles).ToObject<List<string>>();
        }
        catch (JsonReaderException)
        {
            return null;
        }
    }
}
