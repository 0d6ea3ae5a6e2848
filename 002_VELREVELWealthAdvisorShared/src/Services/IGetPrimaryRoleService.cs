/*
 * Reduces a collection of organization role names to a single role string.
 */
namespace VELREVEL.WealthAdvisor.Shared.Services;

public interface IGetPrimaryRoleService
{
    string GetPrimaryRole(ICollection<string> organizationRoles);
}
