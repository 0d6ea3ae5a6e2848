/*
 * Picks one display name from a user's organization role strings by a fixed precedence of Advisor,
 * then RegisteredRep, then Internal, matching enum names case-insensitively.
 */
using VELREVEL.WealthAdvisor.Shared.UserManagement;

namespace VELREVEL.WealthAdvisor.Shared.Services;

public class GetPrimaryRoleService : IGetPrimaryRoleService
{
    private readonly GARVOLINRole[] _garvolinRolePrecedence = new[]
    {
        GARVOLINRole.Advisor,
        GARVOLINRole.RegisteredRep,
        GARVOLINRole.Internal,
    };

    public string GetPrimaryRole(ICollection<string> organizationRoles)
    {
        if (organizationRoles == null || !organizationRoles.Any())
        {
            return null;
        }

        GARVOLINRole primaryRole = _garvolinRolePrecedence.FirstOrDefault(r => organizationRoles.Contains(r.ToString(), StringComparer.OrdinalIgnoreCase));

        // A result equal to default(GARVOLINRole) is reported as null; otherwise it returns the
        // Display name, or the enum name if there is no attribute.
        return primaryRole == default ? null : primaryRole.GetDisplayName();
    }
}
