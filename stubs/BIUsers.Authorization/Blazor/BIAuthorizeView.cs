// Stand-in for BIUsers.Authorization.Blazor.BIAuthorizeView (BIUsers.Authorization package):
// like AuthorizeView, but the requirement is a BIPermissions permission checked on the tenant.
using BIPermissions.Models;
using BIUsers.Authorization.Core;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.DependencyInjection;

namespace BIUsers.Authorization.Blazor;

public class BIAuthorizeView : ComponentBase, IDisposable
{
    private enum ViewState { Authorizing, Authorized, NotAuthorized }

    private ViewState _state = ViewState.Authorizing;
    private AuthenticationState? _authState;
    private int _checkVersion;
    private AuthenticationStateProvider? _subscribedProvider;

    [CascadingParameter] private Task<AuthenticationState>? AuthenticationStateTask { get; set; }

    [Inject] private IServiceProvider Services { get; set; } = null!;

    [Parameter] public PermissionType? RequiredPermission { get; set; }

    [Parameter] public RenderFragment<AuthenticationState>? Authorized { get; set; }

    [Parameter] public RenderFragment<AuthenticationState>? NotAuthorized { get; set; }

    [Parameter] public RenderFragment? Authorizing { get; set; }

    [Parameter] public RenderFragment<AuthenticationState>? ChildContent { get; set; }

    protected override Task OnParametersSetAsync() => CheckAsync(GetAuthenticationStateTask());

    // Without a cascading state, read the provider directly and follow its changes.
    private Task<AuthenticationState> GetAuthenticationStateTask()
    {
        if (AuthenticationStateTask is not null)
        {
            return AuthenticationStateTask;
        }

        if (_subscribedProvider is null)
        {
            _subscribedProvider = Services.GetRequiredService<AuthenticationStateProvider>();
            _subscribedProvider.AuthenticationStateChanged += OnAuthenticationStateChanged;
        }

        return _subscribedProvider.GetAuthenticationStateAsync();
    }

    private void OnAuthenticationStateChanged(Task<AuthenticationState> task)
        => _ = InvokeAsync(async () =>
        {
            await CheckAsync(task);
            StateHasChanged();
        });

    private async Task CheckAsync(Task<AuthenticationState> authStateTask)
    {
        var version = ++_checkVersion;
        _state = ViewState.Authorizing;

        var authState = await authStateTask;
        var allowed = await IsAllowedAsync(authState);

        // A later check started while this one waited: its answer wins.
        if (version != _checkVersion)
        {
            return;
        }

        _authState = authState;
        _state = allowed ? ViewState.Authorized : ViewState.NotAuthorized;
    }

    private async Task<bool> IsAllowedAsync(AuthenticationState authState)
    {
        if (authState.User.Identity?.IsAuthenticated != true)
        {
            return false;
        }

        if (RequiredPermission is not { } permission)
        {
            return true;
        }

        var tenantProvider = Services.GetRequiredService<IUserTenantProvider>();
        var evaluator = Services.GetRequiredService<IAuthorizationRequirementEvaluator>();
        try
        {
            var tenantId = await tenantProvider.GetTenantId(authState.User);
            return await evaluator.UserHasPermission(authState.User, permission, tenantId);
        }
        catch (HttpRequestException)
        {
            return false;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        switch (_state)
        {
            case ViewState.Authorizing:
                builder.AddContent(0, Authorizing);
                break;
            case ViewState.Authorized:
                builder.AddContent(1, (Authorized ?? ChildContent)?.Invoke(_authState!));
                break;
            default:
                builder.AddContent(2, NotAuthorized?.Invoke(_authState!));
                break;
        }
    }

    public void Dispose()
    {
        if (_subscribedProvider is not null)
        {
            _subscribedProvider.AuthenticationStateChanged -= OnAuthenticationStateChanged;
        }
    }
}
