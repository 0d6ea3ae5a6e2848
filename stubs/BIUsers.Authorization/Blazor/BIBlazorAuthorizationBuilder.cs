// Stand-in for the BIUsers.Authorization.Blazor registration builder (BIUsers.Authorization package).
using BIUsers.Authorization.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace BIUsers.Authorization.Blazor;

public sealed class BIBlazorAuthorizationBuilder
{
    internal BIBlazorAuthorizationBuilder(IServiceCollection services) => Services = services;

    public IServiceCollection Services { get; }

    public BIBlazorAuthorizationBuilder WithStaticTenantProvider(string tenantId)
    {
        Services.RemoveAll<IUserTenantProvider>();
        Services.AddSingleton<IUserTenantProvider>(new StaticUserTenantProvider(tenantId));
        return this;
    }
}
