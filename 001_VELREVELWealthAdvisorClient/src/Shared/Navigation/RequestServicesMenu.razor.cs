using VELREVEL.WealthAdvisor.Client.Pages.AldaLor.ServiceRequest;
using VELREVEL.WealthAdvisor.Client.Services;
using VELREVEL.WealthAdvisor.Client.Shared.Layout;
using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Shared.Navigation;

/// <summary>
/// Service request menu with a single top-level entry. Its label is hidden on narrow windows, and
/// the "Request Services" child opens a workflow popup instead of navigating.
/// </summary>
public class RequestServicesMenu : ComponentBase, IDisposable
{
    [Inject] private IBrowserWindowService BrowserWindowService { get; set; } = default!;
    [Inject] private NavigationManager Navigation { get; set; } = default!;
    private List<MenuItem> _menuItems = [];
    private MenuItem _topLevelMenuItem = new();
    private bool PopupIsVisible { get; set; } = false;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikMenu<MenuItem>>(0);
        __builder.AddComponentParameter(1, "Data", _menuItems);
        __builder.AddComponentParameter(2, "IconField", "IconClass");
        __builder.AddComponentParameter(3, "OnClick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<MenuItem>(this, (MenuItem item) => OnMenuClicked(item)));
        __builder.CloseComponent();
        __builder.AddMarkupContent(4, "\n");
        __builder.OpenComponent<ZenvevelWorkflowPopup>(5);
        __builder.AddComponentParameter(6, "IsVisible", PopupIsVisible);
        // Two-way binding, so closing the popup from inside resets PopupIsVisible and a later
        // click can open it again.
        __builder.AddComponentParameter(7, "IsVisibleChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, (bool value) => PopupIsVisible = value));
        __builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        // The subscription is made before the first size check so later resizes also update the
        // label. Dispose must remove it, because the dispatcher is static and would otherwise keep
        // this component alive.
        WindowResizeDispatcher.WindowResize += SetServiceRequestsTextBasedOnWindowSize;

        _topLevelMenuItem = new MenuItem
        {
            IconClass = "icon-service-request-icon mr-2 text-primary font-weight-bold",
            Items =
            [
                new MenuItem { Text = "Request Services" },
                new MenuItem { Text = "Manage Service Requests", Url = "bifsworkflow" }
            ]
        };
        // The menu binds to this list, and the label is later changed on this same instance.
        // Replacing _topLevelMenuItem would leave the displayed item without updates.
        _menuItems = [_topLevelMenuItem];
        
        await SetServiceRequestsTextBasedOnWindowSize();
    }

    public void Dispose()
    {
        WindowResizeDispatcher.WindowResize -= SetServiceRequestsTextBasedOnWindowSize;
    }

    private async Task SetServiceRequestsTextBasedOnWindowSize()
    {
        var dimensions = await BrowserWindowService.GetBrowserWindowDimensionsAsync();
        // At a width of 768 or less the label is empty and only the icon shows; at 769 "Service
        // Requests" is shown.
        _topLevelMenuItem.Text = dimensions.Width <= 768 ? "" : "Service Requests";
        // Manually tell blazor to re-render since it might be inside an async action (like in response to a callback)
        StateHasChanged();
    }
    
    private void OnMenuClicked(MenuItem item)
    {
        // Matching is on the display text, so renaming the "Request Services" item breaks the
        // popup branch.
        if (item.Text == "Request Services")
        {
            PopupIsVisible = true;
        }
        else if (item.Url is not null)
        {
            // Every other item with a Url navigates to it; the label-only top item only opens its
            // children. The child "Manage Service Requests" goes to "bifsworkflow".
            Navigation.NavigateTo(item.Url);
        }
    }
}
