// Stand-in for the BIUsers.Authorization.Blazor options (BIUsers.Authorization package).
namespace BIUsers.Authorization.Blazor;

public sealed class BIBlazorAuthorizationOptions
{
    internal const string HttpClientName = "BIUsers.Authorization.EffectivePermissions";

    public Uri? EffectiveAuthorizationDetailsEndpoint { get; set; }

    public bool EnableCaching { get; set; }

    public int CacheEntryExpirationSeconds { get; set; }

    internal Type? HttpMessageHandlerType { get; private set; }

    public void UseHttpMessageHandler<THandler>() where THandler : DelegatingHandler
        => HttpMessageHandlerType = typeof(THandler);
}
