/*
 * Builds a profile menu for the signed-in user with one Sign Out entry pointing at the user's
 * logout URL. The top item is labelled with the given name only while the window is wider than
 * 768. The label is set during initialization and again on each
 * WindowResizeDispatcher.WindowResize event, which is subscribed after the menu exists and
 * unsubscribed in Dispose.
 */
using VELREVEL.WealthAdvisor.Client.Services;
using VELREVEL.WealthAdvisor.Client.Shared.Layout;
using VELREVEL.WealthAdvisor.Client.Shared.Navigation;
using VELREVEL.WealthAdvisor.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using System.Security.Claims;
using Microsoft.AspNetCore.Components.Web;

namespace VELREVEL.WealthAdvisor.Client.Shared.Authentication;

public partial class LogoutDisplay : IDisposable
{
    private ClaimsPrincipal? _user = null;
    private string _logoutUrl = string.Empty;
    private MenuItem _topLevelProfileMenuItem = new();
    private List<MenuItem> _menuItems = new();

    [CascadingParameter]
    private Task<AuthenticationState>? AuthenticationStateTask { get; set; }

    [Inject]
    private ISessionService SessionService { get; set; } = default!;

    [Inject]
    private IBrowserWindowService BrowserWindowService { get; set; } = default!;

    [Inject]
    private NavigationManager Navigation { get; set; } = default!;

    protected override async Task OnInitializedAsync()
    {
        // Missing or unauthenticated state returns before the resize subscription, leaving
        // _menuItems empty. Removing a handler that was never added does nothing, so Dispose still
        // works in that case.
        if (AuthenticationStateTask is null)
        {
            return;
        }

        _user = (await AuthenticationStateTask).User;
        if (_user.Identity?.IsAuthenticated != true)
        {
            return;
        }

        _logoutUrl = _user.GetLogoutUrl();

        // The same instance is later placed in _menuItems, so SetNameBasedOnWindowSize can change
        // its Text without rebuilding the list.
        _topLevelProfileMenuItem = new MenuItem
        {
            IconClass = "icon-avatar-icon mr-2 text-primary font-weight-bold",
            Items = new List<MenuItem>
            {
                new()
                {
                    Text = "Sign Out",
                    Url = _logoutUrl,
                }
            }
        };

        // Sets the first label before the menu list is assigned and before resize events can call
        // this method again.
        await SetNameBasedOnWindowSize();

        _menuItems = new List<MenuItem> { _topLevelProfileMenuItem };

        WindowResizeDispatcher.WindowResize += SetNameBasedOnWindowSize;
    }

    public void Dispose()
    {
        WindowResizeDispatcher.WindowResize -= SetNameBasedOnWindowSize;
    }

    private async Task OnMenuClicked(MenuItem item)
    {
        // The Sign Out item is recognised by its URL. It is marked disabled before the logout call
        // is awaited.
        if (item.Url == _logoutUrl)
        {
            item.Disabled = true;
            await SessionService.LogOutWithoutAutomaticRedirectAsync();
        }
    }

    /// <summary>
    /// For example, width 1024 shows the given_name claim, or nothing if the claim is absent, while
    /// width 768 or less leaves only the icon. StateHasChanged re-renders so a label changed by a
    /// resize becomes visible.
    /// </summary>
    private async Task SetNameBasedOnWindowSize()
    {
        var windowDimensions = await BrowserWindowService.GetBrowserWindowDimensionsAsync();
        _topLevelProfileMenuItem.Text =
            windowDimensions.Width > 768
                ? _user?.FindFirst("given_name")?.Value ?? ""
                : "";
        StateHasChanged();
    }
}
