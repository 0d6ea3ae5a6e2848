/*
 * Shows a Schwab enrollment notice in place of its child content when the signed-in user still
 * needs Schwab access, and otherwise renders the child content. Each time parameters are set, a
 * feature flag picks one of two paths. The new path asks whether access was granted. The old path
 * asks a gateway for a status that can mean enrollment needed, passcode needed or error. The
 * Enroll Now button follows the same flag: it either opens an authorization page in a new tab, or
 * opens an enrollment window and polls the old status once a minute. The polling stops on success,
 * after 60 checks or when Dispose cancels the shared token source.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using VELREVEL.WealthAdvisor.Client.Extensions;
using VELREVEL.WealthAdvisor.Client.Services;
using VELREVEL.WealthAdvisor.Client.Services.Schwab;
using VELREVEL.WealthAdvisor.Shared;
using VELREVEL.WealthAdvisor.Shared.Schwab;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using BIUsers.Authorization.Blazor.Shared;
using BIUsers.Authorization.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;
using Telerik.Blazor.Components;

namespace VELREVEL.WealthAdvisor.Client.Shared.AldaLor
{
    public class SchwabEnrollmentNotice : ComponentBase, IDisposable
    {
        /// <summary>
        /// Together with MaxEnrollmentChecks this bounds polling to about an hour of waiting: 60
        /// checks with a one-minute delay after each unsuccessful one.
        /// </summary>
        private readonly TimeSpan _enrollmentChecksInterval = TimeSpan.FromMinutes(1);
        /// <summary>
        /// The name of a JavaScript function that the page scripts must define, since
        /// InvokeVoidAsync calls it by name.
        /// </summary>
        private const string SchwabApiFunctionsOpenInNewTab = "SchwabApiFunctions.OpenInNewTab";
        private const int MaxEnrollmentChecks = 60;

        [Parameter] public RenderFragment ChildContent { get; set; }
        /// <summary>
        /// BuildRenderTree compares this with the Schwab provider id, and any other value just
        /// renders ChildContent. The old path also sends it to the gateway.
        /// </summary>
        [Parameter] public Guid SingleSignOnProviderId { get; set; }
        [Inject] private IHttpFeatureFlagService FeatureFlagService { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }
        [Inject] private ISchwabAuthClientService SchwabAuthClientService { get; set; }
        [Inject] private IGarvolinGateway GarvolinGateway { get; set; }
        [Inject] private ISchwabService SchwabService { get; set; }
        [Inject] private IJSRuntime JsRuntime { get; set; }
        private bool IsEnrollmentNeeded { get; set; }
        /// <summary>
        /// Bound to the passcode input and sent with the next old-path status request, then reset
        /// to empty so each typed code is sent once.
        /// </summary>
        private string OtpCode { get; set; } = string.Empty;
        private bool IsOtpNeeded { get; set; }
        private bool IsError { get; set; }
        private string ErrorDescription { get; set; }
        /// <summary>
        /// Shared by the polling loop and Dispose, so disposing the component cancels a pending
        /// delay.
        /// </summary>
        private CancellationTokenSource CancellationTokenSource { get; set; } = new CancellationTokenSource();
        private string CurrentSubscription { get; set; } = "";
        private string CurrentSubscriptionName { get; set; } = "";
        /// <summary>
        /// Only ever incremented, so the 60-check budget covers all enrollment attempts made during
        /// this component's lifetime.
        /// </summary>
        private int _enrollmentChecks;
        private bool _isNewSchwabEnabled;
        private bool _isSchwabAccessGranted;

        /// <summary>
        /// Runs whenever parameters change, so the flag and the user status are re-read each time
        /// before rendering.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            // Kept in a field so the Enroll Now click follows the same path as the last status
            // check.
            _isNewSchwabEnabled = await FeatureFlagService.IsEnabledAsync("GARVOLIN-477-Schwab-Enrollment-OAuth-Api-Migration");
            if (_isNewSchwabEnabled)
            {
                await RetrieveUserStatusAsync();
            }
            else
            {
                await OldRetrieveUserStatusAsync();
            }
        }

        private async Task OnClickEnrollNowAsync()
        {
            if (_isNewSchwabEnabled)
            {
                await GrantAccessAsync();
            }
            else
            {
                await EnrollNowAsync();
            }
        }

        private async Task GrantAccessAsync()
        {
            // ToAbsoluteUri resolves the path against the app's base URI. This path does not poll,
            // so the notice updates only on a later parameter set.
            var url = NavigationManager.ToAbsoluteUri("/schwab/authorization/enrollment").ToString();
            await JsRuntime.InvokeVoidAsync(SchwabApiFunctionsOpenInNewTab, url);
        }

        private async Task EnrollNowAsync()
        {
            // A null result opens no window and starts no polling.
            var enrollmentStatus = await SchwabService.RetrieveEnrollmentPage();

            if (enrollmentStatus == null)
            {
                return;
            }

            // Sends the enrollment URL, the encoded source data and the digital signature, plus
            // the two size values as given. The returned bool is discarded.
            _ = await JsRuntime.InvokeAsync<bool>("SchwabApiFunctions.OpenWindow",
                enrollmentStatus.EnrollmentUrl,
                enrollmentStatus.SourceDataEncoded,
                enrollmentStatus.DigitalSignatureEncoded,
                630,
                660);
            
            // Awaited, so this click handler stays running for the whole polling period.
            await CheckForEnrollmentSuccessIntervalsAsync();
        }

        private async Task RetrieveUserStatusAsync()
        {
            var isAccessGranted = await SchwabAuthClientService.HasUserGrantedAccessAsync();
            IsEnrollmentNeeded = !isAccessGranted;
            StateHasChanged();
        }

        private async Task OldRetrieveUserStatusAsync()
        {
            // The current OtpCode goes with the request. The error code is wrapped in
            // UserApiStatus, and each flag below is true only when it equals that status. If the
            // status matches none of the three, all flags are false and ChildContent renders.
            var userStatus = await GarvolinGateway.RetrieveUserStatus(SingleSignOnProviderId, OtpCode);
            var apiStatus = new UserApiStatus(userStatus.ErrorCode);
            ErrorDescription = userStatus.ErrorDescription;
            IsError = apiStatus.Equals(UserApiStatus.OtherError);
            IsOtpNeeded = apiStatus.Equals(UserApiStatus.OtpNeeded);
            IsEnrollmentNeeded = apiStatus.Equals(UserApiStatus.EnrollmentNeeded);

            OtpCode = "";
            StateHasChanged();
        }

        private async Task CheckForEnrollmentSuccessIntervalsAsync()
        {
            // The check runs before the increment, so there are at most 60 status calls. If
            // enrollment completes on the third check, the loop exits after two delays, about two
            // minutes.
            while (!CancellationTokenSource.IsCancellationRequested && _enrollmentChecks < MaxEnrollmentChecks)
            {
                _enrollmentChecks++;
                // This call also refreshes IsOtpNeeded and IsError. Any status other than
                // EnrollmentNeeded ends the loop, and a passcode request then opens the passcode
                // window.
                await OldRetrieveUserStatusAsync();
                if (!IsEnrollmentNeeded)
                {
                    break;
                }
                // If the token is cancelled during the wait, Task.Delay throws
                // TaskCanceledException, which leaves the loop through that exception.
                await Task.Delay(_enrollmentChecksInterval, CancellationTokenSource.Token);
            }
        }

        private void ClickHandler(string subscriptionClicked)
        {
            CurrentSubscription = subscriptionClicked;
            // Keeps the raw value and a display form built by ToSplitCamelCaseString.
            CurrentSubscriptionName = CurrentSubscription.ToSplitCamelCaseString();
        }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // Only the Schwab provider is gated. Every other provider falls through to
            // ChildContent.
            if (SingleSignOnProviderId == SingleSignOnProviders.Schwab.Id)
            {
                // The passcode window stays in the tree while enrollment or a passcode is needed or
                // an error is shown, but it becomes visible only when IsOtpNeeded is true.
                if (IsEnrollmentNeeded || IsError || IsOtpNeeded)
                {
                    __builder.OpenComponent<TelerikWindow>(0);
                    __builder.AddComponentParameter(1, "Modal", true);
                    __builder.AddComponentParameter(2, "Visible", this.IsOtpNeeded);
                    // Two-way binding, so closing the window sets IsOtpNeeded to false and hides
                    // it.
                    __builder.AddComponentParameter(3, "VisibleChanged", EventCallback.Factory.Create(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, new Action<bool>((__value) => this.IsOtpNeeded = __value), this.IsOtpNeeded)));
                    __builder.AddAttribute(4, "WindowTitle", (RenderFragment) ((__builder2) => {
                        __builder2.AddMarkupContent(5, "<strong>Enter Symantec VIP One Time Passcode</strong>");
                    }
                    ));
                    __builder.AddAttribute(6, "WindowContent", (RenderFragment) ((__builder2) => {
                        __builder2.OpenElement(7, "div");
                        __builder2.AddAttribute(8, "class", "simple-form");
                        __builder2.AddMarkupContent(9, "<img src=\"https://assets.example/images/symantec-vip-access-logo.png\" alt=\"Symantec VIP Logo\" width=\"86\" height=\"39\">\n                ");
                        __builder2.OpenElement(10, "div");
                        __builder2.AddAttribute(11, "class", "form-group");
                        __builder2.AddMarkupContent(12, "<label for=\"otpcode\">Passcode</label>\n                    ");
                        __builder2.OpenElement(13, "input");
                        __builder2.AddAttribute(14, "type", "text");
                        __builder2.AddAttribute(15, "class", "form-control");
                        __builder2.AddAttribute(16, "id", "otpcode");
                        __builder2.AddAttribute(17, "placeholder", "Enter Symantec One Time Passcode");
                        __builder2.AddAttribute(18, "value", BindConverter.FormatValue(this.OtpCode));
                        // On change, the typed text is written to OtpCode. SetUpdatesAttributeName
                        // lets the renderer keep the value attribute in step with what the user
                        // typed.
                        __builder2.AddAttribute(19, "onchange", EventCallback.Factory.CreateBinder(this, __value => this.OtpCode = __value, this.OtpCode));
                        __builder2.SetUpdatesAttributeName("value");
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                        __builder2.AddMarkupContent(20, "\n                ");
                        __builder2.OpenElement(21, "button");
                        // Submit re-runs the old status request with the typed passcode, even when
                        // the new flag is on.
                        __builder2.AddAttribute(22, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OldRetrieveUserStatusAsync));
                        __builder2.AddAttribute(23, "class", "btn btn-primary");
                        __builder2.AddContent(24, "Submit");
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                    }
                    ));
                    __builder.AddAttribute(25, "WindowActions", (RenderFragment) ((__builder2) => {
                        __builder2.OpenComponent<WindowAction>(26);
                        __builder2.AddComponentParameter(27, "Name", "Close");
                        __builder2.CloseComponent();
                    }
                    ));
                    __builder.CloseComponent();
                    __builder.OpenElement(28, "div");
                    __builder.AddAttribute(29, "class", "container h-100 d-flex flex-column");
                    __builder.OpenElement(30, "div");
                    __builder.AddAttribute(31, "class", "row");
                    __builder.OpenElement(32, "div");
                    __builder.AddAttribute(33, "class", "col");
                    // An error shows its description, and any other case shows the enrollment
                    // heading. The paragraphs after this block appear in both cases, including
                    // while a passcode is awaited.
                    if (IsError)
                    {
                        __builder.AddMarkupContent(34, "<h2>Error Occurred</h2>\n                    ");
                        __builder.OpenElement(35, "p");
                        __builder.AddContent(36, this.ErrorDescription);
                        __builder.CloseElement();
                    }
                    else
                    {
                        __builder.AddMarkupContent(37, "<h2>Enrollment Needed</h2>");
                    }
                    __builder.AddMarkupContent(38, "<p>\n                    You are not currently enrolled to access Schwab Alerts from our system.\n                </p>\n                ");
                    __builder.AddMarkupContent(39, "<p>\n                    If this is the first time you have attempted to access Schwab data from our system you will need to\n                    enroll by consenting to grant access to your Schwab account.\n                    If you were previously enrolled, there may have been changes to your account, policies, security,\n                    service, or otherwise that require re-enrollment.\n                </p>\n                ");
                    __builder.AddMarkupContent(40, "<p>\n                    Please click the \"Enroll Now\" button to continue.\n                </p>");
                    __builder.CloseElement();
                    __builder.CloseElement();
                    __builder.AddMarkupContent(41, "\n        ");
                    __builder.OpenElement(42, "div");
                    __builder.OpenElement(43, "div");
                    __builder.OpenComponent<TelerikButton>(44);
                    __builder.AddComponentParameter(45, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OnClickEnrollNowAsync));
                    __builder.AddAttribute(46, "ChildContent", (RenderFragment) ((__builder2) => {
                        __builder2.AddContent(47, "Enroll Now");
                    }
                    ));
                    __builder.CloseComponent();
                    __builder.CloseElement();
                    __builder.CloseElement();
                    __builder.CloseElement();
                    // Returning here keeps ChildContent hidden until a status check clears all
                    // three flags.
                    return;
                }
            }
            __builder.AddContent(48, this.ChildContent);
        }

        public void Dispose()
        {
            try
            {
                // Cancel stops a pending polling delay. If Dispose runs twice, Cancel on the
                // already disposed source throws ObjectDisposedException, which is caught and
                // written to the console, and the finally block still runs.
                CancellationTokenSource.Cancel();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            finally
            {
                CancellationTokenSource?.Dispose();
            }
        }
    }
}
