using Bunit;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Alerts.Zenvevel;
using WealthAdvisor.Server;

namespace VELREVEL.WealthAdvisor.Tests;

/// <summary>
/// The service-request jobs as Casey Rivera (Zenvevel account crivera.zen), through the proxied
/// api/Zenvevel routes or, with the flag on, the client's direct path to the back-office stand-in.
/// </summary>
public class ServiceRequestTests : PortalContext, IAsyncLifetime
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    // AuthorizeView asks the real authorization service, not bUnit's placeholder.
    public ServiceRequestTests() => Services.AddSingleton<IAuthorizationService, DefaultAuthorizationService>();

    public Task InitializeAsync() => Task.CompletedTask;

    // MudBlazor's services can only be disposed asynchronously; xunit runs this before Dispose.
    Task IAsyncLifetime.DisposeAsync() => DisposeAsync().AsTask();

    private ZenvevelArea Data => ZenvevelEndpoints.Data(Host.Store);

    private ZenTicket Ticket(int id) => Data.Tickets.Single(t => t.Id == id);

    private async Task SignInAsync(bool direct = false)
    {
        Host.SetFlag("GARVOLIN-453-Nexus-Requests-From-Client", direct);
        await Host.SignInAsync(PortalHost.Advisor);
    }

    /// <summary>The page on a tab, once that tab lists <paramref name="rows"/> tickets.</summary>
    private IRenderedComponent<GarvolinWorkflow> RenderWorkflow(int rows, string tab = "Open")
    {
        Services.GetRequiredService<NavigationManager>().NavigateTo("/bifsworkflow?tab=" + tab);
        var page = Render<CascadingAuthenticationState>(p => p.AddChildContent<GarvolinWorkflow>()).FindComponent<GarvolinWorkflow>();
        page.WaitForAssertion(() => Assert.Equal(rows, page.FindAll("tr.k-master-row").Count), Wait);
        return page;
    }

    // On the renderer's thread, so the other tab's load cannot re-render between finding and clicking.
    private static Task Expand(IRenderedComponent<GarvolinWorkflow> page, int ticketId) => page.InvokeAsync(() =>
        page.FindAll("tr.k-master-row").Single(r => r.TextContent.Contains(ticketId.ToString())).QuerySelector("a[aria-label=Expand]")!.Click());

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public async Task The_workflow_tabs_list_the_users_open_and_closed_tickets(bool direct)
    {
        await SignInAsync(direct);

        var open = RenderWorkflow(6);
        await Expand(open, 310452);

        Assert.Contains(DateTime.Today.ToString("MM/dd/yyyy"), open.Markup);
        Assert.Contains("4471-2290 (Schwab)", open.Markup);
        Assert.Contains("Vanguard rejected the first request", open.Markup);
        Assert.DoesNotContain("Status changed to In Progress", open.Markup);
        Assert.Contains("Holloway_Transfer_Form_Signed.pdf", open.Markup);
        // Seven tickets closed in the last 30 days, over two back-office pages, each listed once.
        var closed = RenderWorkflow(7, "Closed");
        Assert.Equal(["310428", "310422", "310417", "310411", "310405", "310402", "310398"],
            closed.FindAll("tr.k-master-row").Select(r => r.QuerySelectorAll("td")[1].TextContent));
    }
}
