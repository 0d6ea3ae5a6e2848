using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Shared.Authentication;

public class RedirectToLogin : ComponentBase
{
    [Inject]
    private NavigationManager Navigation { get; set; } = default!;

    protected override void OnInitialized()
    {
        // The current URL is escaped so its own query string survives as one returnUrl value.
        Navigation.NavigateTo($"authentication/login?returnUrl={Uri.EscapeDataString($"{Navigation.Uri}")}", false, false);
    }
}
