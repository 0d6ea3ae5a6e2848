/*
 * When the session timeout feature flag is on, logs the user out with automatic redirect shortly
 * before the server session ends. It reads the session length in seconds from /api/session/timeout
 * and subtracts a 120-second margin. If the margin is larger than the session it logs out at once;
 * otherwise it starts a one-shot timer for the remainder.
 */
using VELREVEL.WealthAdvisor.Shared;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using System.Net.Http;
using System.Timers;

namespace VELREVEL.WealthAdvisor.Client.Shared.Authentication;

public class SessionTimeoutTrigger : ComponentBase
{
    private const int RedirectSecondsBeforeTimeout = 120; // 2 minutes

    [Inject]
    private IHttpFeatureFlagService FeatureFlagService { get; set; } = default!;

    [Inject]
    private ISessionService SessionService { get; set; } = default!;

    [Inject]
    private IDialogService DialogService { get; set; } = default!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = default!;

    [Inject]
    private HttpClient HttpClient { get; set; } = default!;

    protected override async Task OnInitializedAsync()
    {
        if (!await FeatureFlagService.IsEnabledAsync("GARVOLIN-404-Session-Timeout"))
        {
            return;
        }

        var sessionTimeoutInSeconds = Convert.ToDouble(await HttpClient.GetStringAsync("/api/session/timeout"));
        var millisecondsUntilSessionTimeout = (sessionTimeoutInSeconds - RedirectSecondsBeforeTimeout) * 1000; // convert to milliseconds

        if (millisecondsUntilSessionTimeout < 0)
        {
            await SessionService.LogOutWithAutomaticRedirectAsync();
            return;
        }

        // AutoReset false makes the timer fire only once, and Enabled is set last so the timer
        // starts only after the handler is attached.
        System.Timers.Timer timer = new() { Interval = millisecondsUntilSessionTimeout };

        timer.Elapsed += async (_, _) =>
        {
            await SessionService.LogOutWithAutomaticRedirectAsync();
        };

        timer.AutoReset = false;
        timer.Enabled = true;
    }
}
