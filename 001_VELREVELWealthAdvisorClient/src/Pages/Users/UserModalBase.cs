/*
 * Shared base for user modals such as AddNewUserModal. On init it loads every SSO provider,
 * dropping the Fidelity one unless its feature flag is on; each parameter update then builds
 * SsoAccounts with one entry per provider, filled from the row's saved accounts. It also offers a
 * confirmed MFA reset that reports the updated row through SubmitUserCallback, and a CloseModal
 * that tells the parent to hide the modal.
 */
using VELREVEL.WealthAdvisor.Client.Models;
using VELREVEL.WealthAdvisor.Client.Services;
using VELREVEL.WealthAdvisor.Shared;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using VELREVEL.WealthAdvisor.Shared.UserManagement;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Telerik.Blazor;

namespace VELREVEL.WealthAdvisor.Client.Pages.Users;

public abstract class UserModalBase : ComponentBase
{
    /// <summary>
    /// Backing field for IsResettingMfa, read and written only through that property.
    /// </summary>
    bool _isResettingMfa;

    [Inject]
    protected IToastService ToastService { get; set; } = null!;

    [Inject]
    protected IHttpFeatureFlagService HttpFeatureFlagService { get; set; } = null!;

    [Inject]
    protected IUserService UserService { get; set; } = null!;

    [Inject]
    protected ISingleSignOnProvidersClient SingleSignOnProvidersClient { get; set; } = null!;

    [Parameter]
    public GARVOLINGridRow UserModelItem { get; set; } = null!;

    [Parameter]
    public bool ModalVisible { get; set; }

    [Parameter]
    public EventCallback<bool> ModalVisibleChanged { get; set; }

    [Parameter]
    public EventCallback<GARVOLINGridRow> UserModelItemChanged { get; set; }

    /// <summary>
    /// Called with the saved row after a create or an MFA reset; it is a plain Action, so it runs
    /// synchronously and is not awaited.
    /// </summary>
    [Parameter]
    public Action<GARVOLINGridRow> SubmitUserCallback { get; set; } = null!;

    [CascadingParameter]
    public DialogFactory Dialogs { get; set; } = null!;

    protected bool IsSubmittingUser { get; set; }
    /// <summary>
    /// Stays empty until OnInitializedAsync finishes loading providers.
    /// </summary>
    protected List<SingleSignOnProvider> SingleSignOnProviders { get; set; } = new();
    /// <summary>
    /// Rebuilt in OnParametersSet and passed to the form for editing, then read by
    /// UserHelper.ConvertToDto when a user is created.
    /// </summary>
    protected List<SingleSignOnAccountDto> SsoAccounts = new();

    // Since these backing variables are modified from multiple lifecycle methods,
    // turning these into auto props might lead to bugs when Blazor batches the StateHasChanged calls during init.
    protected bool IsResettingMfa
    {
        get => _isResettingMfa;
        private set
        {
            _isResettingMfa = value;
            StateHasChanged();
        }
    }

    protected override async Task OnInitializedAsync()
    {
        var singleSignOnProviders = await SingleSignOnProvidersClient.GetAll();

        // Single throws if the list holds no Fidelity provider or more than one, so the list must
        // contain it exactly once when the flag is off.
        if (!await HttpFeatureFlagService.IsEnabledAsync("GARVOLIN-371-Fidelity-Sso"))
        {
            // Remove the Fidelity SSO provider from the list of providers, unless the FF is on
            singleSignOnProviders.Remove(singleSignOnProviders.Single(x => x.Id == Guid.Parse(SingleSignOnProviderIds.Fidelity)));
        }

        SingleSignOnProviders = singleSignOnProviders;
    }

    /// <summary>
    /// On the first render Blazor runs this only after OnInitializedAsync completes, so the
    /// providers are loaded by then.
    /// </summary>
    protected override void OnParametersSet()
    {
        UserModelItem ??= new();

        // Example: with two providers and a row holding an account for only the first, SsoAccounts
        // gets two entries, the second with an empty username.
        SsoAccounts = SingleSignOnProviders.Select(x => MapSsoUsername(x, UserModelItem.SingleSignOnAccountDtos)).ToList();
    }

    static SingleSignOnAccountDto MapSsoUsername(SingleSignOnProvider ssoProvider, List<SingleSignOnAccountDto> existingAccounts)
    {
        // SingleOrDefault throws if the row holds two accounts for the same provider.
        var existingSsoAccount = existingAccounts.SingleOrDefault(x => x.SingleSignOnProviderId == ssoProvider.Id);

        return new()
        {
            SingleSignOnProviderId = ssoProvider.Id,
            SingleSignOnUsername = existingSsoAccount?.SingleSignOnUsername ?? string.Empty,
            RepCodesCommaSeparated = existingSsoAccount?.RepCodesCommaSeparated
        };
    }

    async Task ResetMfa()
    {
        // Skips overlapping resets and missing rows.
        if (IsResettingMfa || UserModelItem is null)
        {
            return;
        }

        // The setter re-renders right away, so the busy state shows while the call is awaited.
        IsResettingMfa = true;

        var success = await UserService.ResetUserMfaAsync(UserModelItem.UserId.ToString());

        if (success)
        {
            // After a successful reset the row is rebuilt from the DTO so the parent grid shows
            // two-factor as disabled; the accounts are the saved ones, not unsaved edits.
            UserModelItem.TwoFactorEnabled = false;

            var dto = UserHelper.ConvertToDto(UserModelItem, UserModelItem.SingleSignOnAccountDtos);

            SubmitUserCallback(new GARVOLINGridRow(dto));
            IsResettingMfa = false;

            ToastService.ShowSuccess("MFA reset successfully.");
        }
        else
        {
            IsResettingMfa = false;

            ToastService.ShowError("MFA reset failed.");
        }
    }

    protected async Task ConfirmResetMfa()
    {
        var confirm = await Dialogs.ConfirmAsync("Are you sure you want to reset the user's MFA?", "Reset User MFA");

        if (confirm)
        {
            await ResetMfa();
        }
    }

    protected virtual async Task CloseModal()
    {
        await ModalVisibleChanged.InvokeAsync(false);
    }
}
