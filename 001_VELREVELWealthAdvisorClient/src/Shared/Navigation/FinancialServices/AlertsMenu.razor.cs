/*
 * Renders an expandable "Alerts" navigation group holding one internal link for each single
 * sign-on provider that has alerts and is also linked to the current user's account.
 * OnInitializedAsync subscribes to location changes, loads the user and filters the provider list.
 * The render loop then turns each provider into a label through GetCompanyName and a route through
 * GetDetailUrl. A navigation to an alert-detail or workflow route sets the expand flag that is
 * passed to ExpandableMenu. Dispose removes the location subscription that initialization added.
 */
using VELREVEL.WealthAdvisor.Client.Shared.User;
using VELREVEL.WealthAdvisor.Shared;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using System;

namespace VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices;

public class AlertsMenu : ComponentBase, IDisposable
{
    /// <summary>
    /// Empty until OnInitializedAsync assigns the filtered list, so a render before then shows the
    /// group with no links.
    /// </summary>
    private List<SingleSignOnProvider> UserSingleSignOnProvidersWithAlerts { get; set; } = [];
    private bool _expandSubMenu;

    [Inject] private IUserProvider UserProvider { get; set; } = default!;
    [Inject] private NavigationManager NavigationManager { get; set; } = default!;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<global::VELREVEL.WealthAdvisor.Client.Shared.Navigation.ExpandableMenu>(0);
        __builder.AddComponentParameter(1, "Label", "Alerts");
        __builder.AddComponentParameter(2, "Icon", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(WealthAdvisorIcons.Alerts));
        __builder.AddAttribute(3, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            foreach (var singleSignOnProvider in UserSingleSignOnProvidersWithAlerts)
            {
                __builder2.OpenComponent<global::VELREVEL.WealthAdvisor.Client.Shared.Navigation.InternalNavLink>(4);
                __builder2.AddComponentParameter(5, "LinkText", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(GetCompanyName(singleSignOnProvider)));
                __builder2.AddComponentParameter(6, "LinkUrl", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(GetDetailUrl(singleSignOnProvider)));
                __builder2.CloseComponent();
            }
        }
        ));
        __builder.AddComponentParameter(7, "ExpandSubMenu", _expandSubMenu);
        __builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        // This handler is added before the await, and IDisposable.Dispose removes it.
        NavigationManager.LocationChanged += LocationChanged;

        var userAccount = await UserProvider.GetCurrentUser();

        // Keeps a provider when any of the user's SSO accounts has a matching
        // SingleSignOnProviderId. Filtering runs over the provider list, so two accounts for one
        // provider still give one link, and link order follows GetSingleSignOnProvidersWithAlerts.
        UserSingleSignOnProvidersWithAlerts = SingleSignOnProviderAlerts.GetSingleSignOnProvidersWithAlerts()
            .Where(x => userAccount.SsoAccounts.Any(y => x.Id == y.SingleSignOnProviderId))
            .ToList();
    }

    private void LocationChanged(object? sender, LocationChangedEventArgs e)
    {
        // Case-insensitive substring match anywhere in the absolute URL. For example,
        // ".../AlertDetails/AcmeWealth" matches. StateHasChanged runs whether or not the flag
        // changed, because the event fires outside Blazor's own render cycle.
        if (e.Location.IndexOf("/alertdetails/", StringComparison.OrdinalIgnoreCase) >= 0 ||
            e.Location.IndexOf("/bifsworkflow", StringComparison.OrdinalIgnoreCase) >= 0) { _expandSubMenu = true; }
        StateHasChanged();
    }
    
    void IDisposable.Dispose()
    {
        NavigationManager.LocationChanged -= LocationChanged;
    }

    private string GetDetailUrl(SingleSignOnProvider singleSignOnProvider)
    {
        // Guid.ToString() gives the lowercase hyphenated form, and the == comparison is
        // case-sensitive, so the constant has to be in that exact form for this branch to be
        // taken.
        if (singleSignOnProvider.Id.ToString() == SsoProviderAlertConstants.IntegrityAllianceServiceRequest)
        {
            return "/bifsworkflow";
        }

        // Spaces are removed and then the remaining characters are escaped. For example, "Acme
        // Wealth" becomes "/alertdetails/AcmeWealth", and "A&B Co" becomes
        // "/alertdetails/A%26BCo".
        var companyNameForRoute = Uri.EscapeDataString(singleSignOnProvider.Name.Replace(" ", ""));

        return "/alertdetails/" + companyNameForRoute;
    }

    private string GetCompanyName(SingleSignOnProvider singleSignOnProvider)
    {
        // The same two provider constants get fixed labels, and any other provider shows its own
        // Name.
        return singleSignOnProvider.Id.ToString() switch
        {
            SsoProviderAlertConstants.IntegrityAllianceServiceRequest => "Service Requests",
            SsoProviderAlertConstants.IntegrityAllianceNewAccounts => "New Accounts",
            _ => singleSignOnProvider.Name
        };
    }
}
