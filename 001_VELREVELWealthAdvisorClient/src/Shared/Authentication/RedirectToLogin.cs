using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Shared.Authentication;

public class RedirectToLogin : ComponentBase
{
    [Inject]
    private NavigationManager Navigation { get; set; } = default!;

    protected override void OnInitialized()
    {
        // The current path and query are escaped so their own query string survives as one
        // returnUrl value; /bff/login is a server endpoint, so the page is loaded in full.
        Navigation.NavigateTo($"/bff/login?returnUrl={Uri.EscapeDataString(new Uri(Navigation.Uri).PathAndQuery)}", true);
    }
}
