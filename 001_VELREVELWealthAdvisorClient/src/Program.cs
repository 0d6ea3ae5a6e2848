/*
 * Starts the Blazor WebAssembly client. It first builds a temporary host to get the
 * "WealthAdvisor.API" HttpClient and load feature-flag settings from the server into
 * configuration. It then registers typed API clients, configuration objects, authorization and UI
 * libraries, and finally builds the host again and runs it. Most clients send their requests
 * through AntiforgeryHandler. The tenant constant appears both in the user-management path and in
 * the tenant provider used for authorization.
 */
using VELREVEL.WealthAdvisor.Client.Auth;
using VELREVEL.WealthAdvisor.Client.Interop;
using VELREVEL.WealthAdvisor.Client.Models;
using VELREVEL.WealthAdvisor.Client.Services;
using VELREVEL.WealthAdvisor.Client.Services.Zenvevel;
using VELREVEL.WealthAdvisor.Client.Services.Schwab;
using VELREVEL.WealthAdvisor.Client.Shared;
using VELREVEL.WealthAdvisor.Client.Shared.Authentication;
using VELREVEL.WealthAdvisor.Client.Shared.Authorization;
using VELREVEL.WealthAdvisor.Client.Shared.AldaLor;
using VELREVEL.WealthAdvisor.Client.Shared.Navigation;
using VELREVEL.WealthAdvisor.Client.Shared.User;
using VELREVEL.WealthAdvisor.Shared;
using VELREVEL.WealthAdvisor.Shared.Clients;
using VELREVEL.WealthAdvisor.Shared.Services;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Commissions;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Crs;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;
using BIUsers.Authorization.Blazor;
using BIUsers.Authorization.Core;
using Blazored.Toast;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Options;
using Microsoft.FeatureManagement;
using MudBlazor.Services;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace VELREVEL.WealthAdvisor.Client
{
    public partial class Program
    {
        /// <summary>
        /// The same tenant id is used in the UserService base path and in WithStaticTenantProvider,
        /// so both must stay in step.
        /// </summary>
        private const string WealthAdvisorTenantId = "AFE0FC4C-DC82-422B-8274-E4DF8B13D88F";

        public static async Task Main(string[] args)
        {
            var builder = WebAssemblyHostBuilder.CreateDefault(args);
            // Routes is rendered into the page element whose id is app.
            builder.RootComponents.Add<Routes>("#app");

            builder.Services.AddSingleton<IMemoryCache, MemoryCache>();
            builder.Services.AddScoped<AuthenticationStateProvider, BffAuthenticationStateProvider>();
            builder.Services.AddTransient<AntiforgeryHandler>();
            builder.Services.AddHttpClient("WealthAdvisor.API", client => client.BaseAddress = new Uri(builder.HostEnvironment.BaseAddress))
                .AddHttpMessageHandler<AntiforgeryHandler>();

            // This first host only serves to get an HttpClient before registration is complete.
            // Everything registered later still goes into builder.Services and takes effect only
            // in the host built at the end of Main.
            var host = builder.Build();
            var httpClient = host.Services.GetRequiredService<IHttpClientFactory>().CreateClient("WealthAdvisor.API");

            // A failed request or a non-success status throws here, and the app does not start.
            IEnumerable<KeyValuePair<string, string>> featureFlagSection =
                await httpClient.GetFromJsonAsync<IEnumerable<KeyValuePair<string, string>>>("/api/FeatureFlagConfiguration");

            // These keys are added after the default configuration sources, so they win over any
            // keys of the same name, and the later options binding and feature management read
            // them.
            builder.Configuration.AddInMemoryCollection(featureFlagSection);

            builder.Services.AddBlazoredToast();

            // Components that inject a plain HttpClient get the named client, with the same base
            // address and antiforgery handler.
            builder.Services.AddTransient(sp => sp.GetRequiredService<IHttpClientFactory>().CreateClient("WealthAdvisor.API"));

            builder.Services.AddHttpClient<IIdentityServerClient, IdentityServerClient>(httpClient =>
                httpClient.BaseAddress = new Uri(builder.HostEnvironment.BaseAddress + "identityserver-api/"))
                .AddHttpMessageHandler<AntiforgeryHandler>();

            AddConfiguration<QuickAccessConfig>(builder);

            AddConfiguration<ZenvevelConfig>(builder);

            AddConfiguration<DocupaceConfig>(builder);

            ConfigureServices(builder);

            builder.Services.AddFeatureManagement();

            builder.Services.AddScoped<JourneyGuide>();

            builder.Services.AddScoped<IBrowserWindowService, BrowserWindowService>();
            builder.Services.AddTransient<IGetPrimaryRoleService, GetPrimaryRoleService>();
            builder.Services.AddTransient<IIsInternalUserService, IsInternalUserService>();
            builder.Services.AddTransient<IAuthorizationHelper, AuthorizationHelper>();

            builder.Services.AddBIBlazorAuthorization(opts =>
            {
                var baseEndpointUri = new UriBuilder(builder.HostEnvironment.BaseAddress) { Path = "/permissions-api/Caller/EffectivePermissions" };
                opts.EffectiveAuthorizationDetailsEndpoint = baseEndpointUri.Uri;

                // A missing or non-integer value falls back to 600 seconds. A value of "30" gives
                // a 30-second cache expiry.
                if (!int.TryParse(builder.Configuration["PermissionsCachingSeconds"], out var cacheSeconds))
                {
                    cacheSeconds = 600;
                }

                // A value of zero or less leaves both caching options unset.
                if (cacheSeconds > 0)
                {
                    opts.EnableCaching = true;
                    opts.CacheEntryExpirationSeconds = cacheSeconds;
                }

                opts.UseHttpMessageHandler<AntiforgeryHandler>();
            }).WithStaticTenantProvider(WealthAdvisorTenantId);

            builder.Services.AddScoped<IUserProvider, UserProvider>();
            // This is a separate registration from IAuthorizationHelper. Injecting the concrete
            // type gives one instance per scope, while each interface injection gets a new
            // transient instance.
            builder.Services.AddScoped<AuthorizationHelper>();

            builder.Services.AddSingleton<IAuthorizationHandler, RequireMfaHandler>();

            builder.Services.AddAuthorizationCore(options =>
            {
                // Pages that require the "RequireMfa" policy are evaluated by the
                // RequireMfaHandler singleton registered above.
                options.AddPolicy("RequireMfa", policy => policy.Requirements.Add(new RequireMfa()));
            });

            builder.Services.AddScoped<IGarvolinGateway, GarvolinGateway>();

            builder.Services.AddTransient<BrowserStreamingHandler>();

            builder.Services.AddTransient<IFileHelper, FileHelper>();

            builder.Services.AddSingleton<ILazyCacheWrapper, LazyCacheWrapper>();

            builder.Services.AddSingleton<IHttpFeatureFlagService, HttpFeatureFlagService>();
            builder.Services.AddSingleton<IUsersClientCacheWrapper, UsersClientCacheWrapper>();

            builder.Services.AddSingleton<IRolesService, RolesService>();

            builder.Services.AddScoped<ISessionService, SessionService>();

            builder.Services.AddSingleton<IHostEnvironmentWrapper, HostEnvironmentWrapper>();

            builder.Services.AddScoped<IZenvevelWorkflowService, ZenvevelWorkflowService>();
            builder.Services.AddScoped<IZenvevelFormCrsService, ZenvevelFormCrsService>();
            builder.Services.AddScoped<IZenvevelCommissionsService, ZenvevelCommissionsService>();

            builder.Services.AddTelerikBlazor();
            builder.Services.AddMudServices();
            // Any request for Lazy<T> is served by a new Lazier<T>.
            builder.Services.AddTransient(typeof(Lazy<>), typeof(Lazier<>));

            // This second build includes every registration and the feature-flag configuration
            // added after the first build, and RunAsync keeps the app running.
            await builder.Build().RunAsync();
        }

        /// <summary>
        /// Registers each typed API client. Except for the direct Zenvevel API client, each one
        /// goes through the local helper and so gets the same handler chain.
        /// </summary>
        private static void ConfigureServices(WebAssemblyHostBuilder builder)
        {
            // Handlers added first sit outermost, so a request passes AntiforgeryHandler before
            // BrowserStreamingHandler. BrowserStreamingHandler is resolved from the container, so
            // its transient registration in Main must exist.
            void AddHttpClientWithMessageHandler<TClient, TImplementation>(string apiBase, string path)
                where TClient : class
                where TImplementation : class, TClient =>
                builder.Services
                    .AddHttpClient<TClient, TImplementation>(client => client.BaseAddress = new Uri(apiBase + path))
                    .AddHttpMessageHandler<AntiforgeryHandler>()
                    .AddHttpMessageHandler(sp => sp.GetRequiredService<BrowserStreamingHandler>());

            // Unlike the clients below, UsersClient targets the permissions-api path at the site
            // root rather than under "api/".
            AddHttpClientWithMessageHandler<IUsersClient, UsersClient>(builder.HostEnvironment.BaseAddress, "permissions-api/");

            var weBaseUrl = builder.HostEnvironment.BaseAddress + "api/";

            AddHttpClientWithMessageHandler<IUserService, UserService>(weBaseUrl, $"UserManagement/Tenants/{WealthAdvisorTenantId}/");

            AddHttpClientWithMessageHandler<ISchwabService, SchwabService>(weBaseUrl, "Schwab/");

            // The authorize client sits under the same "Schwab/" prefix as SchwabService, one path
            // segment deeper.
            AddHttpClientWithMessageHandler<ISchwabAuthClientService, SchwabAuthService>(weBaseUrl, "Schwab/authorize/");

            AddHttpClientWithMessageHandler<IFmpService, FmpService>(weBaseUrl, "Fmp/");

            AddHttpClientWithMessageHandler<IGarvolinGatewayService, GarvolinGatewayService>(weBaseUrl, "Gateway/");

            // Both Zenvevel clients share the same base path; only the service type differs.
            AddHttpClientWithMessageHandler<IClientZenvevelService, ClientZenvevelService>(weBaseUrl, "Zenvevel/");
            AddHttpClientWithMessageHandler<IZenvevelJwtService, ClientZenvevelJwtService>(weBaseUrl, "Zenvevel/");

            AddHttpClientWithMessageHandler<ISingleSignOnProvidersClient, SingleSignOnProvidersClient>(weBaseUrl, "SingleSignOnProviders/");

            AddHttpClientWithMessageHandler<IAnnouncementsService, AnnouncementsService>(weBaseUrl, "announcements/");

            // Building a temporary provider reads ZenvevelConfig early, so the URL is fixed at
            // registration and depends on the configuration sections added in Main before this
            // call.
            var zenvevelConfig = builder.Services.BuildServiceProvider().GetRequiredService<ZenvevelConfig>();
            // This client calls the Zenvevel API directly, without the antiforgery or streaming
            // handlers, and throws at startup if ApiBaseUrl is null or not an absolute URI.
            builder.Services.AddHttpClient<IZenvevelApiService, ZenvevelApiService>((_, c) => c.BaseAddress = new Uri(zenvevelConfig.ApiBaseUrl));

            // Unlike the direct Zenvevel client above, SSO calls go through the site's own
            // "api/SSO/" path with the usual handlers.
            AddHttpClientWithMessageHandler<IGarvolinSsoService, GarvolinSsoService>(weBaseUrl, "SSO/");
        }

        /// <summary>
        /// The section name defaults to the type name, so a class named ZenvevelConfig binds from
        /// the section "ZenvevelConfig".
        /// </summary>
        private static void AddConfiguration<T>(WebAssemblyHostBuilder builder, string sectionNameOverride = null) where T : class
        {
            // Besides IOptions<T>, T itself is registered as a singleton, so consumers can inject
            // the settings object directly. A missing section still binds, and yields a T whose
            // properties keep their defaults.
            builder.Services.Configure<T>(builder.Configuration.GetSection(sectionNameOverride ?? typeof(T).Name))
                .AddSingleton(GetOptionValue<T>);
        }

        private static T GetOptionValue<T>(IServiceProvider serviceProvider) where T : class
        {
            // GetRequiredService throws if IOptions<T> cannot be resolved. The options Value is
            // built on first access and then reused.
            return serviceProvider.GetRequiredService<IOptions<T>>().Value;
        }
    }
}
