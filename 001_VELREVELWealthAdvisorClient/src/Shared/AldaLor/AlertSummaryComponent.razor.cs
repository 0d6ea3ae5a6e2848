/*
 * Renders a grid with one alert summary card for each provider that has alerts and for which the
 * user holds an SSO account. OnParametersSetAsync builds that list in catalog order. It then drops
 * Pershing when the user's Pershing login has no rep codes and moves Zenvevel to the end. Only
 * after that does it mark the component visible, so nothing renders before the list is ready.
 */
using VELREVEL.WealthAdvisor.Client.Services;
using VELREVEL.WealthAdvisor.Shared;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VELREVEL.WealthAdvisor.Client.Shared.AldaLor;

public class AlertSummaryComponent : ComponentBase
{
    [Inject] IUserService UserService { get; set; }

    [Parameter] public UserAccount UserAccount { get; set; }

    /// <summary>
    /// Stays false until OnParametersSetAsync has built the list, which keeps BuildGridContent from
    /// iterating a null list.
    /// </summary>
    private bool _visible;

    private List<SingleSignOnProvider> UserSingleSignOnProvidersWithAlerts { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!_visible)
        {
            return;
        }

        RenderFragment gridContent = BuildGridContent;

        builder.OpenComponent<MudGrid>(0);
        builder.AddComponentParameter(1, "Spacing", 2);
        builder.AddComponentParameter(2, "Class", "pa-2");
        builder.AddComponentParameter(3, "UserAttributes", new Dictionary<string, object> { { "id", "alert-summary-grid" } });
        builder.AddAttribute(4, "ChildContent", gridContent);
        builder.CloseComponent();
    }

    private void BuildGridContent(RenderTreeBuilder builder)
    {
        // Each provider becomes a MudItem whose DOM id ends with the provider id.
        foreach (var singleSignOnProvider in UserSingleSignOnProvidersWithAlerts)
        {
            // The lambda captures the foreach variable, which is fresh per iteration, so each item
            // renders its own provider.
            RenderFragment itemContent = itemBuilder =>
            {
                itemBuilder.OpenComponent<AlertSummaryItem>(9);
                itemBuilder.AddComponentParameter(10, "SingleSignOnProvider", singleSignOnProvider);
                itemBuilder.CloseComponent();
            };

            builder.OpenComponent<MudItem>(5);
            builder.AddComponentParameter(6, "Class", "d-flex");
            builder.AddComponentParameter(7, "UserAttributes", new Dictionary<string, object> { { "id", $"alert-summary-grid-item-{singleSignOnProvider.Id}" } });
            builder.AddAttribute(8, "ChildContent", itemContent);
            builder.CloseComponent();
        }
    }
    
    protected override async Task OnParametersSetAsync()
    {
        // Only providers whose Id matches some SsoAccount's SingleSignOnProviderId are kept, in
        // catalog order.
        UserSingleSignOnProvidersWithAlerts = SingleSignOnProviderAlerts.GetSingleSignOnProvidersWithAlerts()
            .Where(x => UserAccount.SsoAccounts.Any(y => x.Id == y.SingleSignOnProviderId))
            .ToList();

        // Must run before the Zenvevel move and before the visible flag is set, so Pershing never
        // shows for users without rep codes.
        await RemovePershingFromCompaniesIfNoRepCodes(UserAccount);

        MoveZenvevelToLastInCompaniesList();
        
        _visible = true;

        StateHasChanged();
    }

    private async Task RemovePershingFromCompaniesIfNoRepCodes(UserAccount userAccount)
    {
        // Check if pershing alerts account exists, otherwise return
        if (UserSingleSignOnProvidersWithAlerts.All(x => x.Id != SingleSignOnProviders.Pershing.Id))
        {
            // Returning here avoids the username service call when Pershing is not in the list.
            return;
        }
        
        var ssoUsernames = await UserService.GetSSOUsernamesAsync(userAccount.UserId.ToString());
        var pershingSso = ssoUsernames.FirstOrDefault(u => u.SingleSignOnProviderId == SingleSignOnProviders.Pershing.Id);

        // Pershing is removed only when a Pershing username record exists and its rep codes are
        // null or empty; if no record comes back, Pershing stays.
        if (pershingSso is not null && string.IsNullOrEmpty(pershingSso.RepCodesCommaSeparated))
        {
            UserSingleSignOnProvidersWithAlerts = UserSingleSignOnProvidersWithAlerts
                .Where(x => x.Id != SingleSignOnProviders.Pershing.Id)
                .ToList();
        }
    }

    /// <summary>
    /// Places Zenvevel last in the grid; the list order otherwise follows the provider catalog.
    /// </summary>
    private void MoveZenvevelToLastInCompaniesList()
    {
        var itemIndex = UserSingleSignOnProvidersWithAlerts.FindIndex(c => c.Id == SingleSignOnProviders.Zenvevel.Id);

        // FindIndex returns -1 when Zenvevel is absent, so the list is left unchanged.
        if (itemIndex < 0)
        {
            return;
        }

        UserSingleSignOnProvidersWithAlerts.RemoveAt(itemIndex);
        // The shared Zenvevel instance is appended rather than the removed element; this relies on
        // the two matching by Id.
        UserSingleSignOnProvidersWithAlerts.Add(SingleSignOnProviders.Zenvevel);
    }
}
