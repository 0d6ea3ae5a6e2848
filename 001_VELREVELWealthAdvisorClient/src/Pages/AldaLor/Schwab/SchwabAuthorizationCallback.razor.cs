using VELREVEL.WealthAdvisor.Client.Services.Schwab;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;


namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Schwab
{
    /// <summary>
    /// User will be redirected back to this page after consenting to Schwab authorization.
    /// We call the backend to get the access/refresh token stored in the server side.
    /// We then reroute back to the dashboard to check for Schwab Alerts.
    /// </summary>
    [Route("/schwab/authorization/callback")]
    public class SchwabAuthorizationCallback : ComponentBase
    {
        [Inject]
        private NavigationManager NavigationManager { get; set; } = null!;

        [Inject]
        private ISchwabAuthClientService SchwabAuthService { get; set; } = null!;

        /// <summary>
        /// For showing loading indicator until the access check completes.
        /// </summary>
        private bool _isLoading = true;

        /// <summary>
        /// Query param provided only if the consent and authorization was completed.
        /// </summary>
        private bool _isAccessGranted;

        /// <summary>
        /// Query params not provided, therefore, we should redirect to enrollment page and have user reconsent.
        /// </summary>
        private bool _isParametersError;

        [Parameter]
        [SupplyParameterFromQuery(Name = "state")]
        public string? State { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "code")]
        public string? Code { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudContainer>(0);
            builder.AddComponentParameter(1, "MaxWidth", MaxWidth.Medium);
            builder.AddComponentParameter(2, "Class", "pa-4");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(containerBuilder =>
            {
                containerBuilder.OpenComponent<MudStack>(4);
                containerBuilder.AddComponentParameter(5, "AlignItems", AlignItems.Center);
                containerBuilder.AddComponentParameter(6, "Spacing", 4);
                containerBuilder.AddAttribute(7, "ChildContent", (RenderFragment)(stackBuilder =>
                {
                    stackBuilder.OpenComponent<MudText>(8);
                    stackBuilder.AddComponentParameter(9, "Typo", Typo.h4);
                    stackBuilder.AddAttribute(10, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        textBuilder.AddContent(11, "Schwab Consent");
                    }));
                    stackBuilder.CloseComponent();

                    if (_isLoading)
                    {
                        stackBuilder.OpenComponent<MudProgressCircular>(12);
                        stackBuilder.AddComponentParameter(13, "Indeterminate", true);
                        stackBuilder.CloseComponent();
                    }
                    else if (_isParametersError)
                    {
                        stackBuilder.OpenComponent<MudText>(14);
                        stackBuilder.AddComponentParameter(15, "Typo", Typo.h6);
                        stackBuilder.AddAttribute(16, "ChildContent", (RenderFragment)(textBuilder =>
                        {
                            textBuilder.AddContent(17, "Callback values not provided, redirecting to enrollment...");
                        }));
                        stackBuilder.CloseComponent();
                    }
                    else if (_isAccessGranted)
                    {
                        stackBuilder.OpenComponent<MudText>(18);
                        stackBuilder.AddComponentParameter(19, "Typo", Typo.h6);
                        stackBuilder.AddAttribute(20, "ChildContent", (RenderFragment)(textBuilder =>
                        {
                            textBuilder.AddContent(21, "Access granted, redirecting to dashboard...");
                        }));
                        stackBuilder.CloseComponent();
                    }
                    else
                    {
                        stackBuilder.OpenComponent<MudText>(22);
                        stackBuilder.AddComponentParameter(23, "Typo", Typo.h6);
                        stackBuilder.AddAttribute(24, "ChildContent", (RenderFragment)(textBuilder =>
                        {
                            textBuilder.AddContent(25, "Failed to grant access, redirecting to enrollment...");
                        }));
                        stackBuilder.CloseComponent();
                    }
                }));
                containerBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Always ends in a redirect. It goes to the dashboard only when access is confirmed, and
        /// to enrollment otherwise.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            // Both code and state must be present. If either is missing or empty, no token
            // exchange happens and only the existing access status is checked.
            if (!string.IsNullOrEmpty(Code) && !string.IsNullOrEmpty(State))
            {
                await SchwabAuthService.HandleAuthCallbackAsync(Code, State);
                // Polls twice at most, 2 seconds apart. A failed consent therefore waits about 4
                // seconds of checks plus the 2-second message delay, about 6 seconds, before going
                // to enrollment.
                _isAccessGranted = await HandleIsAccessGrantedCheckWithDelay();

                // Retry again if not granted in case the access does not
                // get updated at the right time.
                if (_isAccessGranted == false)
                {
                    _isAccessGranted = await HandleIsAccessGrantedCheckWithDelay();
                }
            }
            else
            {
                // Query params in callback not provided, check first if user has already been granted access.
                var hasUserGrantedAccess = await SchwabAuthService.HasUserGrantedAccessAsync();
                if (hasUserGrantedAccess)
                {
                    _isAccessGranted = true;
                }
                else
                {
                    _isParametersError = true;
                }
            }

            await HandleRedirect();
        }

        /// <summary>
        /// In case that the access does not get updated at the right time after first callback of authorization.
        /// Recheck after awhile and see if it gets updated.
        /// </summary>
        private async Task<bool> HandleIsAccessGrantedCheckWithDelay()
        {
            // Waits before each check, including the first one, to give the stored access time to
            // update after the callback was handled.
            await Task.Delay(2000);
            return await SchwabAuthService.HasUserGrantedAccessAsync();
        }

        private async Task HandleRedirect()
        {
            // Clearing the loading flag and calling StateHasChanged here shows the outcome message
            // during the delay. Without it the spinner would stay until navigation.
            _isLoading = false;
            StateHasChanged();

            // Delay a bit so that the user sees the status message in this page before redirecting.
            await Task.Delay(2000);

            // _isParametersError is only set when access was not granted, so in practice this
            // branch follows _isAccessGranted alone.
            if (_isParametersError || _isAccessGranted == false)
            {
                NavigationManager.NavigateTo("/schwab/authorization/enrollment", forceLoad: false);
            }
            else
            {
                // Going back to the dashboard lets it check for Schwab Alerts now that access is
                // stored.
                NavigationManager.NavigateTo("/", forceLoad: false);
            }
        }
    }
}
