// Stand-in for BIUsers.Authorization.Core.IUserTenantProvider (BIUsers.Authorization package).
using System.Security.Claims;

namespace BIUsers.Authorization.Core;

public interface IUserTenantProvider
{
    Task<string> GetTenantId(ClaimsPrincipal? user);
}

// The provider that WithStaticTenantProvider registers: every user gets the configured tenant.
public sealed class StaticUserTenantProvider : IUserTenantProvider
{
    private readonly string _tenantId;

    public StaticUserTenantProvider(string tenantId) => _tenantId = tenantId;

    public Task<string> GetTenantId(ClaimsPrincipal? user) => Task.FromResult(_tenantId);
}
