// Stand-in for the portal's backend (not part of this project): hosts the Blazor WebAssembly client
// and serves the sign-in contract and the api routes it calls from an in-memory store seeded from
// seed.json (configuration key SeedFile overrides its path).
//   dotnet run --project stubs/WealthAdvisor.Server --urls http://127.0.0.1:5080
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.Extensions.DependencyInjection.Extensions;
using WealthAdvisor.Server;

var builder = WebApplication.CreateBuilder(args);

// Serve the client's wwwroot and _framework files from the build output in every environment
// (the default does so only in Development).
builder.WebHost.UseStaticWebAssets();

builder.Services.AddSingleton(services => Store.Load(Store.ResolveSeedPath(
    services.GetRequiredService<IConfiguration>(), services.GetRequiredService<IWebHostEnvironment>())));
builder.Services.TryAddSingleton(TimeProvider.System);

builder.Services.AddAuthentication(CookieAuthenticationDefaults.AuthenticationScheme)
    .AddCookie(options =>
    {
        options.Cookie.Name = "WealthAdvisor.StandIn";
        options.Cookie.HttpOnly = true;
        options.Cookie.SameSite = SameSiteMode.Lax;
        options.SlidingExpiration = true;
        options.LoginPath = "/bff/login";
        // API callers get status codes, never a redirect to the sign-in page.
        options.Events.OnRedirectToLogin = context =>
        {
            context.Response.StatusCode = StatusCodes.Status401Unauthorized;
            return Task.CompletedTask;
        };
        options.Events.OnRedirectToAccessDenied = context =>
        {
            context.Response.StatusCode = StatusCodes.Status403Forbidden;
            return Task.CompletedTask;
        };
    });
builder.Services.AddOptions<CookieAuthenticationOptions>(CookieAuthenticationDefaults.AuthenticationScheme)
    .Configure<Store>((options, store) => options.ExpireTimeSpan = TimeSpan.FromSeconds(store.Settings.SessionTimeoutSeconds));
builder.Services.AddAuthorization();

var app = builder.Build();

// Read the seed now, so a broken seed file stops the start.
app.Services.GetRequiredService<Store>();

app.UseBlazorFrameworkFiles();
app.UseStaticFiles();
app.UseRouting();
app.UseAuthentication();
app.UseCsrfHeaderCheck();
app.UseAuthorization();

app.MapBffEndpoints();
app.MapFeatureFlagEndpoints();
app.MapPermissionsEndpoints();
app.MapUserEndpoints();
app.MapFmpEndpoints();
app.MapAnnouncementEndpoints();
app.MapSsoEndpoints();
app.MapDashboardEndpoints();
app.MapAlertEndpoints();
app.MapPortalEndpoints();
app.MapZenvevelEndpoints();
app.MapDocumentEndpoints();

// Unknown api routes are 404s, not the client's index.html.
app.MapFallback("/api/{**path}", () => Results.NotFound());
app.MapFallback("/permissions-api/{**path}", () => Results.NotFound());
app.MapFallbackToFile("index.html");

app.Run();

/// <summary>Lets the tests host this app with WebApplicationFactory&lt;Program&gt;.</summary>
public partial class Program
{
}
