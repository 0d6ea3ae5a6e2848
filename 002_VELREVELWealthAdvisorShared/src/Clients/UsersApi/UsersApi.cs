/*
 * Declares the body types UsersClient reads and writes, most of them without members. TenantUser
 * exposes its effective organization roles and OrganizationRoleStubPagedResult its Items. Both are
 * lists of OrganizationRoleStub, each with a string Id, and both start empty, so a payload that
 * omits them leaves an empty list rather than null.
 */
namespace VELREVEL.WealthAdvisor.Shared.Clients.UsersApi
{
    public class EffectiveAuthorizationDetails
    {
    }

    public class EffectivePermissionResult
    {
    }

    public enum PermissionType
    {
    }

    public class TenantUserPagedResult
    {
    }

    public class TenantUser
    {
        public ICollection<OrganizationRoleStub> EffectiveOrganizationalRoles { get; set; } = new List<OrganizationRoleStub>();
    }

    public class FullUser
    {
    }

    public class OrganizationRoleStub
    {
        public string Id { get; set; }
    }

    public class OrganizationRoleStubPagedResult
    {
        public ICollection<OrganizationRoleStub> Items { get; set; } = new List<OrganizationRoleStub>();
    }

    public class UpdatePermissionInputDto
    {
    }
}
