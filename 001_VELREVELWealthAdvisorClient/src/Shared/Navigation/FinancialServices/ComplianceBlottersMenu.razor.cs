/*
 * Builds an ExpandableMenu labelled "Compliance" with two children. The first is a NavMenuSsoLink
 * for the Zenvevel provider, which uses the same fallback URL as the Commissions entry. The second
 * is an InternalNavLink with no URL, whose OnClickHandler opens a MudBlazor dialog. The component
 * keeps no state, and clicking the second entry is the only action it performs.
 */
using VELREVEL.WealthAdvisor.Client.Shared.Compliance;
using VELREVEL.WealthAdvisor.Client.Shared.User;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices;

/// <summary>
/// Compliance group with the Zenvevel blotter SSO link and an entry that opens the Form CRS delivery
/// request dialog instead of navigating.
/// </summary>
public class ComplianceBlottersMenu: ComponentBase
{
    [Inject] private ZenvevelConfig ZenvevelConfig { get; set; } = null!;
    [Inject] private IDialogService DialogService { get; set; } = null!;
    /// <summary>
    /// Used both as the link text and as the dialog title. Its name matches the dialog component
    /// type: in Show&lt;FormCrsDeliveryRequest&gt; the generic argument refers to the type, while
    /// the call's argument refers to this string.
    /// </summary>
    private const string FormCrsDeliveryRequest = "Form CRS Delivery Request";

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<global::VELREVEL.WealthAdvisor.Client.Shared.Navigation.ExpandableMenu>(0);
        __builder.AddComponentParameter(1, "Label", "Compliance");
        __builder.AddComponentParameter(2, "Icon", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(WealthAdvisorIcons.ComplianceBlotters));
        __builder.AddAttribute(3, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<global::VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices.NavMenuSsoLink>(4);
            __builder2.AddComponentParameter(5, "LinkText", "Compliance Blotters");
            __builder2.AddComponentParameter(6, "SingleSignOnProviderId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Guid>(SingleSignOnProviders.Zenvevel.Id));
            __builder2.AddComponentParameter(7, "FallbackUrl", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(ZenvevelConfig.LoginUrl));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(8, "\n    ");
            __builder2.OpenComponent<global::VELREVEL.WealthAdvisor.Client.Shared.Navigation.InternalNavLink>(9);
            __builder2.AddComponentParameter(10, "LinkText", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(FormCrsDeliveryRequest));
            // Created with this component as the receiver, so Blazor re-renders this component
            // after the handler runs.
            __builder2.AddComponentParameter(11, "OnClickHandler", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, OnClickFormCrsDeliveryRequest)));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        
    }
    
    private void OnClickFormCrsDeliveryRequest()
    {
        // A medium maximum width and a close button are the only options set; all other dialog
        // options keep MudBlazor's defaults.
        var options = new DialogOptions
        {
            MaxWidth = MaxWidth.Medium,
            CloseButton = true
        };
        
        // The returned dialog reference is discarded, so nothing here waits for the dialog or
        // reads its result.
        DialogService.Show<FormCrsDeliveryRequest>(FormCrsDeliveryRequest, options);
    }
}
