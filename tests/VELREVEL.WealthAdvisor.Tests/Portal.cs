/*
 * Hosts the server in-process for tests and builds a bUnit context whose client services all talk
 * to it. PortalHost owns one CookieContainer, so every handler or HttpClient it makes sends the
 * cookies that SignInAsync's login sets, and SetFlag writes feature flags into the server's Store.
 * PortalContext creates its own PortalHost and points configuration and every named or typed
 * client at the host's base address. It also puts its Interceptor into each factory-made client,
 * so a test can answer a request before it reaches the server. Disposal takes down the bUnit
 * context before the host.
 */
using System.Net;
using Bunit;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.Mvc.Testing.Handlers;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Microsoft.FeatureManagement;
using BIUsers.Authorization.Blazor;
using Blazored.Toast;
using MudBlazor.Services;
using VELREVEL.WealthAdvisor.Client;
using VELREVEL.WealthAdvisor.Client.Auth;
using VELREVEL.WealthAdvisor.Client.Interop;
using VELREVEL.WealthAdvisor.Client.Models;
using VELREVEL.WealthAdvisor.Client.Services;
using VELREVEL.WealthAdvisor.Client.Services.Schwab;
using VELREVEL.WealthAdvisor.Client.Services.Zenvevel;
using VELREVEL.WealthAdvisor.Client.Shared;
using VELREVEL.WealthAdvisor.Client.Shared.AldaLor;
using VELREVEL.WealthAdvisor.Client.Shared.Authentication;
using VELREVEL.WealthAdvisor.Client.Shared.Authorization;
using VELREVEL.WealthAdvisor.Client.Shared.Navigation;
using VELREVEL.WealthAdvisor.Client.Shared.User;
using VELREVEL.WealthAdvisor.Shared;
using VELREVEL.WealthAdvisor.Shared.Clients;
using VELREVEL.WealthAdvisor.Shared.Services;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Commissions;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Crs;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;
using WealthAdvisor.Server;

// Each test hosts its own server; run one at a time so their waits are not starved on a small machine.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VELREVEL.WealthAdvisor.Tests;

/// <summary>
/// The stand-in server hosted in-process, with one cookie jar for every client made from it, as a
/// browser has.
/// </summary>
public sealed class PortalHost : WebApplicationFactory<global::Program>
{
    /// <summary>
    /// Tenant id given to the static tenant provider and used in the user-management client's
    /// route.
    /// </summary>
    public const string TenantId = "AFE0FC4C-DC82-422B-8274-E4DF8B13D88F";
    /// <summary>
    /// User ids for SignInAsync to post as the userId form field.
    /// </summary>
    public const string Admin = "0b7c1a52-6f43-4a8e-9d25-1f0c2e5a7b11";
    public const string IasAdvisor = "3f9a6c21-8d4e-4b7a-a1c5-2e6f7a8b9c22";
    public const string Advisor = "7d2e4f60-1a3b-4c5d-9e8f-3a4b5c6d7e33";
    public const string WithoutMfa = "c4b8e1d9-5f6a-4e2b-8c7d-4b5c6d7e8f44";

    /// <summary>
    /// Shared by every handler from CreateBrowserHandler, so the auth cookie from a sign-in is also
    /// sent by the component clients; a later sign-in writes into the same jar.
    /// </summary>
    public CookieContainer Cookies { get; } = new();

    /// <summary>
    /// Resolved from the host's services on each access; reading Services starts the in-process
    /// server if it is not yet running.
    /// </summary>
    public Store Store => Services.GetRequiredService<Store>();

    /// <summary>
    /// Reading Server also starts the host on first use, which is why the context reads this before
    /// registering anything.
    /// </summary>
    public Uri BaseAddress => Server.BaseAddress;

    /// <summary>The browser's side of a request: its cookies, then the server.</summary>
    public HttpMessageHandler CreateBrowserHandler() => new CookieContainerHandler(Cookies) { InnerHandler = Server.CreateHandler() };

    /// <summary>
    /// A new client on each call, each still sharing Cookies through its own handler.
    /// </summary>
    public HttpClient CreateBrowserClient() => new(CreateBrowserHandler()) { BaseAddress = BaseAddress };

    /// <summary>
    /// Posts the login form for the given user id with returnUrl "/"; only a Redirect status
    /// passes, and the cookie in that response is stored in Cookies by the handler.
    /// </summary>
    public async Task SignInAsync(string userId)
    {
        var response = await CreateBrowserClient().PostAsync("/bff/login",
            new FormUrlEncodedContent(new Dictionary<string, string> { ["userId"] = userId, ["returnUrl"] = "/" }));
        Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
    }

    /// <summary>
    /// Writes under the Store's Sync lock, so the write does not overlap other code holding that
    /// lock; an existing key is overwritten.
    /// </summary>
    public void SetFlag(string key, bool on)
    {
        lock (Store.Sync)
        {
            Store.Flags[key] = on;
        }
    }
}

/// <summary>
/// A bUnit context whose services are the client's own, registered with the base addresses and
/// message handlers that the client's Program gives them, all aimed at the in-process stand-in.
/// </summary>
public class PortalContext : BunitContext, IAsyncLifetime
{
    /// <summary>
    /// Created with the context, and xUnit makes a new test class instance for each test, so each
    /// test gets its own server and cookie jar.
    /// </summary>
    public PortalHost Host { get; } = new();

    public PortalContext()
    {
        // Loose mode lets JS interop calls that no test sets up return default results instead of
        // failing the render.
        JSInterop.Mode = JSRuntimeMode.Loose;
        // The components wait on real HTTP round trips to the in-process server.
        DefaultWaitTimeout = TimeSpan.FromSeconds(20);
        // Reading the base address here starts the host, so every address below is known.
        var baseAddress = Host.BaseAddress.ToString();
        // The in-memory entry is added after the JSON file, so its ApiBaseUrl wins and the
        // Zenvevel settings point at the host.
        var configuration = new ConfigurationBuilder()
            .AddJsonFile(Path.Combine(AppContext.BaseDirectory, "client-appsettings.json"))
            .AddInMemoryCollection(new Dictionary<string, string> { ["ZenvevelConfig:ApiBaseUrl"] = baseAddress })
            .Build();
        var services = Services;
        services.AddSingleton<IConfiguration>(configuration);
        services.AddSingleton<IWebAssemblyHostEnvironment>(new TestHostEnvironment(baseAddress));
        // Every factory-made client gets the browser handler as its primary handler, so it shares
        // Cookies and reaches the in-process server, and gets an Interceptor that consults
        // Intercept on each request.
        services.ConfigureHttpClientDefaults(client => client.ConfigurePrimaryHttpMessageHandler(Host.CreateBrowserHandler)
            .AddHttpMessageHandler(() => new Interceptor(this)));

        services.AddSingleton<IMemoryCache, MemoryCache>();
        services.AddScoped<AuthenticationStateProvider, BffAuthenticationStateProvider>();
        services.AddTransient<AntiforgeryHandler>();
        // Named client rooted at the host; the transient HttpClient registration below makes a
        // plain HttpClient injection resolve to it.
        services.AddHttpClient("WealthAdvisor.API", client => client.BaseAddress = new Uri(baseAddress))
            .AddHttpMessageHandler<AntiforgeryHandler>();
        services.AddBlazoredToast();
        services.AddTransient(sp => sp.GetRequiredService<IHttpClientFactory>().CreateClient("WealthAdvisor.API"));
        // Each config type is bound from the section named after the type; a missing section
        // yields a new default instance, so the registered singleton is never null.
        foreach (var section in new[] { typeof(QuickAccessConfig), typeof(ZenvevelConfig), typeof(DocupaceConfig) })
        {
            var value = configuration.GetSection(section.Name).Get(section) ?? Activator.CreateInstance(section);
            services.AddSingleton(section, value);
        }

        services.AddTransient<BrowserStreamingHandler>();
        // Registers a typed client at the host address plus path, with the antiforgery and
        // streaming handlers added; each path ends with a slash so relative request URIs resolve
        // beneath it.
        void AddClient<TClient, TImplementation>(string path) where TClient : class where TImplementation : class, TClient =>
            services.AddHttpClient<TClient, TImplementation>(client => client.BaseAddress = new Uri(baseAddress + path))
                .AddHttpMessageHandler<AntiforgeryHandler>()
                .AddHttpMessageHandler(sp => sp.GetRequiredService<BrowserStreamingHandler>());
        AddClient<IUsersClient, UsersClient>("permissions-api/");
        AddClient<IUserService, UserService>($"api/UserManagement/Tenants/{PortalHost.TenantId}/");
        AddClient<ISchwabService, SchwabService>("api/Schwab/");
        AddClient<ISchwabAuthClientService, SchwabAuthService>("api/Schwab/authorize/");
        AddClient<IFmpService, FmpService>("api/Fmp/");
        AddClient<IGarvolinGatewayService, GarvolinGatewayService>("api/Gateway/");
        AddClient<IClientZenvevelService, ClientZenvevelService>("api/Zenvevel/");
        AddClient<IZenvevelJwtService, ClientZenvevelJwtService>("api/Zenvevel/");
        AddClient<ISingleSignOnProvidersClient, SingleSignOnProvidersClient>("api/SingleSignOnProviders/");
        AddClient<IAnnouncementsService, AnnouncementsService>("api/announcements/");
        // The Zenvevel API client stays at the host root and gets neither of the extra handlers
        // that AddClient adds.
        services.AddHttpClient<IZenvevelApiService, ZenvevelApiService>(client => client.BaseAddress = new Uri(baseAddress));
        AddClient<IGarvolinSsoService, GarvolinSsoService>("api/SSO/");

        services.AddFeatureManagement();
        services.AddScoped<JourneyGuide>();
        services.AddScoped<IBrowserWindowService, BrowserWindowService>();
        services.AddTransient<IGetPrimaryRoleService, GetPrimaryRoleService>();
        services.AddTransient<IIsInternalUserService, IsInternalUserService>();
        // Effective permissions come from the host's permissions-api route and are cached for
        // PermissionsCachingSeconds; GetValue<int> gives 0 when that key is absent.
        services.AddBIBlazorAuthorization(options =>
        {
            options.EffectiveAuthorizationDetailsEndpoint = new Uri(baseAddress + "permissions-api/Caller/EffectivePermissions");
            options.EnableCaching = true;
            options.CacheEntryExpirationSeconds = configuration.GetValue<int>("PermissionsCachingSeconds");
            options.UseHttpMessageHandler<AntiforgeryHandler>();
        }).WithStaticTenantProvider(PortalHost.TenantId);
        services.AddScoped<IUserProvider, UserProvider>();
        services.AddSingleton<IAuthorizationHandler, RequireMfaHandler>();
        // The RequireMfa policy has one requirement, checked by the RequireMfaHandler singleton
        // registered above.
        services.AddAuthorizationCore(options => options.AddPolicy("RequireMfa", policy => policy.Requirements.Add(new RequireMfa())));
        // The client's own authorization service, in place of bUnit's placeholder.
        services.AddTransient<IAuthorizationService, DefaultAuthorizationService>();
        services.AddScoped<IGarvolinGateway, GarvolinGateway>();
        services.AddTransient<IFileHelper, FileHelper>();
        services.AddSingleton<ILazyCacheWrapper, LazyCacheWrapper>();
        services.AddSingleton<IHttpFeatureFlagService, HttpFeatureFlagService>();
        services.AddSingleton<IUsersClientCacheWrapper, UsersClientCacheWrapper>();
        services.AddSingleton<IRolesService, RolesService>();
        services.AddScoped<ISessionService, SessionService>();
        services.AddSingleton<IHostEnvironmentWrapper, HostEnvironmentWrapper>();
        services.AddScoped<IZenvevelWorkflowService, ZenvevelWorkflowService>();
        services.AddScoped<IZenvevelFormCrsService, ZenvevelFormCrsService>();
        services.AddScoped<IZenvevelCommissionsService, ZenvevelCommissionsService>();
        services.AddTelerikBlazor();
        services.AddMudServices();
        // Makes Lazy<T> injectable by resolving it as Lazier<T>.
        services.AddTransient(typeof(Lazy<>), typeof(Lazier<>));
    }

    /// <summary>
    /// Lets a test answer (or hold) a request of the client's HttpClients before it reaches the
    /// server; a null answer passes it on.
    /// </summary>
    public Func<HttpRequestMessage, Task<HttpResponseMessage?>> Intercept { get; set; } = _ => Task.FromResult<HttpResponseMessage?>(null);

    /// <summary>
    /// Returns Intercept's response when it is non-null, otherwise passes the request on down the
    /// chain. Intercept is read on every request, so a test may replace it after the clients exist.
    /// </summary>
    private sealed class Interceptor(PortalContext context) : DelegatingHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
            await context.Intercept(request) ?? await base.SendAsync(request, cancellationToken);
    }

    /// <summary>Waits for a condition that no render signals.</summary>
    protected static void WaitUntil(Func<bool> condition)
    {
        // Polls every 100 ms for up to 30 s on the calling thread, then asserts the condition once
        // more, so a timeout ends as a failed assertion.
        var end = DateTime.UtcNow + TimeSpan.FromSeconds(30);
        while (!condition() && DateTime.UtcNow < end)
        {
            Thread.Sleep(100);
        }

        Assert.True(condition());
    }

    /// <summary>
    /// Nothing to start here, because the constructor already started the host by reading its base
    /// address.
    /// </summary>
    public Task InitializeAsync() => Task.CompletedTask;

    /// <summary>
    /// The bUnit context and its components go first, before the host their clients send to.
    /// </summary>
    async Task IAsyncLifetime.DisposeAsync()
    {
        await base.DisposeAsync();
        await Host.DisposeAsync();
    }

    /// <summary>
    /// Tells the client it runs in Development at the host's base address.
    /// </summary>
    private sealed class TestHostEnvironment(string baseAddress) : IWebAssemblyHostEnvironment
    {
        public string Environment => "Development";
        public string BaseAddress => baseAddress;
    }
}
