/*
 * Renders an enrollment page that explains why access to the external account is needed and offers
 * an "Enroll Now" button that starts authorization. On load it asks the auth service whether the
 * current user has already granted access, and if so it shows a notice under the button; a
 * clearCache query value of true makes the service drop its cache before the status is read again.
 * Clicking the button disables it, fetches an authorization URL from the service and navigates
 * there. The callback page in this document sends users back here when access is not confirmed
 * after authorization.
 */
using VELREVEL.WealthAdvisor.Client.Services.Schwab;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;


namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Schwab
{
    /// <summary>
    /// User accesses this page and goes through the enrollment to consent authorization to Schwab account.
    /// </summary>
    [Route("/schwab/authorization/enrollment")]
    public class SchwabEnrollment : ComponentBase
    {
        [Inject]
        private NavigationManager NavigationManager { set; get; } = null!;

        [Inject]
        private ISchwabAuthClientService SchwabAuthService { get; set; } = null!;


        /// <summary>
        /// Starts false, so the button is enabled on first render; the click handler sets it to
        /// true, and because the button's Disabled parameter is bound to it, a second click can't
        /// request another URL while the first is pending.
        /// </summary>
        private bool _isLoading;
        /// <summary>
        /// Read only by BuildRenderTree, where it decides whether the already-granted notice
        /// appears; it is written in OnInitializedAsync and again after a cache clear.
        /// </summary>
        private bool _isAccessGranted;

        /// <summary>
        /// Bound from the query string, as in /schwab/authorization/enrollment?clearCache=true;
        /// when the key is absent the property keeps its default of false and no cache clear
        /// happens.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "clearCache")]
        public bool ClearCache { get; set; }

        /// <summary>
        /// Builds the page by hand with sequence numbers that Blazor's diffing uses to match frames
        /// across renders, so each number must stay fixed at its call site when the markup is
        /// edited.
        /// </summary>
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
                        textBuilder.AddContent(11, "Schwab Enrollment");
                    }));
                    stackBuilder.CloseComponent();

                    stackBuilder.OpenComponent<MudText>(13);
                    stackBuilder.AddComponentParameter(14, "Typo", Typo.h6);
                    stackBuilder.AddAttribute(15, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        textBuilder.AddContent(16, "To view Schwab Alerts and other related information through our system, you must complete the enrollment process to grant access to your Schwab account.");
                    }));
                    stackBuilder.CloseComponent();

                    stackBuilder.OpenComponent<MudText>(18);
                    stackBuilder.AddAttribute(19, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        textBuilder.AddContent(20, "Re-enrollment may be required in certain situations, such as when your account has been re-enabled, if there are changes to the terms of service or other policies, if you change your account password or OTP, or due to technical issues. Please note that your Schwab account can only be enrolled with one user in our system; only the most recent user to enroll will retain access.");
                    }));
                    stackBuilder.CloseComponent();

                    stackBuilder.OpenComponent<MudText>(22);
                    stackBuilder.AddAttribute(23, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        textBuilder.AddContent(24, "During the enrollment process, you will be directed to Schwab to log in and follow the prompts to consent and grant access. The process is complete when you are redirected back to our system, where the enrollment information is validated. You should briefly see an \"Access granted\" message, followed by a redirect to the dashboard where you will now see the Schwab Alerts.");
                    }));
                    stackBuilder.CloseComponent();

                    stackBuilder.OpenComponent<MudText>(26);
                    stackBuilder.AddAttribute(27, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        textBuilder.AddContent(28, "Please click the \"Enroll Now\" button to continue.");
                    }));
                    stackBuilder.CloseComponent();

                    stackBuilder.OpenComponent<MudButton>(30);
                    stackBuilder.AddComponentParameter(31, "Color", Color.Tertiary);
                    stackBuilder.AddComponentParameter(32, "Variant", Variant.Filled);
                    stackBuilder.AddComponentParameter(33, "Disabled", _isLoading);
                    // Creating the callback with this component as receiver makes Blazor re-render
                    // it when the handler yields at its first await, which is what makes the
                    // Disabled change show before the URL arrives.
                    stackBuilder.AddComponentParameter(34, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClickEnrollNowAsync));
                    stackBuilder.AddAttribute(35, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.AddContent(36, "Enroll Now");
                    }));
                    stackBuilder.CloseComponent();

                    // The notice is added below the button, not in place of it, so a user who
                    // already granted access can still enroll again.
                    if (_isAccessGranted)
                    {
                        stackBuilder.OpenComponent<MudText>(37);
                        stackBuilder.AddComponentParameter(38, "Color", Color.Error);
                        stackBuilder.AddAttribute(39, "ChildContent", (RenderFragment)(textBuilder =>
                        {
                            textBuilder.AddContent(40, "It seems that you have already granted access to your Schwab account. You should be able to see Schwab Alerts. You may still click the \"Enroll Now\" button to re-enroll if needed.");
                        }));
                        stackBuilder.CloseComponent();
                    }
                }));
                containerBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Runs once per component instance, so the already-granted notice reflects the status at
        /// page load; clearing the cache reads it again.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            _isAccessGranted = await SchwabAuthService.HasUserGrantedAccessAsync();
        }

        protected override async Task OnParametersSetAsync()
        {
            // OnInitializedAsync runs before this, so the access status is read again once the
            // cache is cleared.
            if (ClearCache)
            {
                await SchwabAuthService.ClearCacheAsync();
                _isAccessGranted = await SchwabAuthService.HasUserGrantedAccessAsync();
            }
        }

        /// <summary>
        /// Get authorization URL and redirect the user to the Schwab's log in screen.
        /// </summary>
        private async Task OnClickEnrollNowAsync()
        {
            // Set before the await so the render that happens when the handler yields already
            // shows the button disabled.
            _isLoading = true;
            var url = await SchwabAuthService.GetAuthorizationUrlAsync();
            // For an absolute URL outside the app's base URI, NavigationManager performs a full
            // browser navigation regardless of forceLoad, so the app is left at this point.
            NavigationManager.NavigateTo(url, forceLoad: false);
        }
    }
}
