// Stand-in for AddBIBlazorAuthorization (BIUsers.Authorization package): registers the options,
// the named HttpClient for the effective-permissions endpoint (with the configured handler) and
// the permission evaluator.
using BIUsers.Authorization.Core;
using Microsoft.Extensions.DependencyInjection;

namespace BIUsers.Authorization.Blazor;

public static class BIBlazorAuthorizationServiceCollectionExtensions
{
    public static BIBlazorAuthorizationBuilder AddBIBlazorAuthorization(this IServiceCollection services, Action<BIBlazorAuthorizationOptions> configure)
    {
        var options = new BIBlazorAuthorizationOptions();
        configure(options);
        services.AddSingleton(options);

        var httpClient = services.AddHttpClient(BIBlazorAuthorizationOptions.HttpClientName);
        if (options.HttpMessageHandlerType is { } handlerType)
        {
            httpClient.AddHttpMessageHandler(sp =>
                (DelegatingHandler)(sp.GetService(handlerType) ?? ActivatorUtilities.CreateInstance(sp, handlerType)));
        }

        services.AddMemoryCache();
        services.AddScoped<IAuthorizationRequirementEvaluator, EndpointRequirementEvaluator>();

        return new BIBlazorAuthorizationBuilder(services);
    }
}
