/*
 * Renders a card that summarizes one single sign-on provider's alert counts and keeps them fresh
 * by polling the gateway. OnInitializedAsync reads a feature flag first. Each OnParametersSetAsync
 * then checks access for the provider matched by IsSchwabCompany and restarts a polling loop,
 * whose fetches fill _alertSummary and the loading flags that BuildRenderTree reads. The render
 * shows a skeleton until the first fetch ends, then one of three things: an action button for
 * enrollment, passcode or error (only for IsSchwabCompany), three ticket counts for
 * IsZenvevelCompany, or Day and Month counts. Clicks route by provider id to enrollment, the
 * passcode dialog or a details page; a submitted passcode restarts polling, and Dispose cancels
 * the loop.
 */
using VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Alerts.Zenvevel;
using VELREVEL.WealthAdvisor.Client.Models;
using VELREVEL.WealthAdvisor.Client.Pages.Dashboard.CompanyAlerts;
using VELREVEL.WealthAdvisor.Client.Services;
using VELREVEL.WealthAdvisor.Client.Services.Schwab;
using VELREVEL.WealthAdvisor.Client.Shared.Constants;
using VELREVEL.WealthAdvisor.Shared;
using VELREVEL.WealthAdvisor.Shared.Alerts;
using VELREVEL.WealthAdvisor.Shared.Schwab;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace VELREVEL.WealthAdvisor.Client.Shared.AldaLor;

/// <summary>
/// Implements IDisposable so that Dispose cancels the polling loop when the renderer removes the
/// card; otherwise the loop would keep fetching every five minutes.
/// </summary>
public class AlertSummaryItem : ComponentBase, IDisposable
{
    /// <summary>
    /// Used as the parameter name for the Mud components' Class parameter, so its spelling must
    /// match that parameter.
    /// </summary>
    private const string Class = "Class";
    private const string IntegrityActionBackground = "integrity-action-background";

    private const string ClickHereForDetails = "Click here for details";
    private const string AnErrorOccurred = "An Error Occurred";
    private const string EnterOtpCode = "Enter OTP Code";
    private const string ClickToEnroll = "Click to Enroll";
    private const string EnrollNow = "Enroll Now";
    private const string AlertsNavMenuClickable = "alertsnavmenu-clickable";

    private const string SchwabApiFunctionsOpenWindow = "SchwabApiFunctions.OpenWindow";
    private const string SchwabApiFunctionsOpenInNewTab = "SchwabApiFunctions.OpenInNewTab";
    private const string Dash = "-";

    private const string ThemeColor = "ThemeColor";
    private const string Error = "Error";

    /// <summary>
    /// Built once per instance from the workflow page constant and tab enum; the Needs Attention
    /// and Open counts both navigate here.
    /// </summary>
    private readonly string _openTabPath =
        $"{PageConstants.GarvolinWorkflow}?tab={GarvolinWorkflowActiveTab.Open}";

    private readonly string _closedTabPath =
        $"{PageConstants.GarvolinWorkflow}?tab={GarvolinWorkflowActiveTab.Closed}";

    private const string NeedsAttentionTooltip = "This count represents the number of note replies in the last 10 business days.";

    /// <summary>
    /// Set only for an OtherError status or a failed fetch; for the IsSchwabCompany card it makes
    /// GetButtonText return Error.
    /// </summary>
    private bool _isError;

    /// <summary>
    /// Bound to the dialog's Visible and VisibleChanged, so the Close action and SubmitOtpForm both
    /// set it back to false.
    /// </summary>
    private bool _showOtpDialog;

    private string _otpCode;

    /// <summary>
    /// False until the first fetch completes or fails; while false the card renders a skeleton and
    /// ClickHandlerAsync ignores clicks.
    /// </summary>
    private bool _hasInitialLoad;

    /// <summary>
    /// True during a fetch or an enrollment; it disables the link, the button and the counts, and
    /// swaps the button text for a spinner.
    /// </summary>
    private bool _isLoading;

    /// <summary>
    /// Wait between successful fetches; a fetch that returns false or throws ends the loop instead
    /// of waiting.
    /// </summary>
    private readonly TimeSpan _updateInterval = TimeSpan.FromMinutes(5);

    private string _extraClass = string.Empty;

    /// <summary>
    /// Owns the token of the current polling loop; StartUpdateAlertSummaryTimer cancels and
    /// replaces it, and Dispose cancels it.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource;

    /// <summary>
    /// Read once in OnInitializedAsync; it decides whether access is checked and which enrollment
    /// flow EnrollNowAsync uses.
    /// </summary>
    private bool _isNewSchwabEnabled;

    /// <summary>
    /// Refreshed only in OnParametersSetAsync, and only when IsSchwabCompany and the flag are both
    /// true; otherwise it keeps its last value, starting at false.
    /// </summary>
    private bool _isSchwabAccessGranted;

    private string _schwabAuthorizationUrl;

    private IEnumerable<KeyValuePair<string, object>> _buttonColorAttributes =
        new Dictionary<string, object> { { ThemeColor, "primary" } };

    private AlertSummary _alertSummary = new();

    [Inject]
    private ISchwabAuthClientService SchwabAuthService { get; set; }

    [Inject]
    private IHttpFeatureFlagService FeatureFlagService { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject]
    private IJSRuntime JsRuntime { get; set; }

    [Inject]
    private IGarvolinGateway GarvolinGateway { get; set; }

    [Inject]
    private ISchwabService SchwabService { get; set; }

    [Parameter]
    public SingleSignOnProvider SingleSignOnProvider { get; set; }

    /// <summary>
    /// Built fresh from the summary's ErrorCode on every read, so it always follows whatever
    /// summary the last fetch stored.
    /// </summary>
    private UserApiStatus ApiStatus => new(_alertSummary.ErrorCode);

    /// <summary>
    /// Its first clause holds for any provider when the flag is on and access was not granted, so
    /// it is read only on paths that already tested IsSchwabCompany: GetButtonText and
    /// HandleSchwabOnClick.
    /// </summary>
    private bool EnrollmentNeeded => _isNewSchwabEnabled && !_isSchwabAccessGranted ||
                                     ApiStatus.Equals(UserApiStatus.EnrollmentNeeded);

    private bool OtpNeeded => ApiStatus.Equals(UserApiStatus.OtpNeeded);

    private string ButtonText => GetButtonText();

    private string TooltipText => GetTooltipText();

    /// <summary>
    /// Before the first load these show a dash; the ?. operator turns a null summary into a null
    /// string.
    /// </summary>
    private string DayCount => _hasInitialLoad ? _alertSummary?.NumAlertsToday.ToString() : Dash;

    private string TotalCount => _hasInitialLoad ? _alertSummary?.NumAlerts.ToString() : Dash;

    private string NeedsAttentionCount => _hasInitialLoad ? _alertSummary?.NumAlertsNeedsAttention.ToString() : Dash;

    private string OpenCount => _hasInitialLoad ? _alertSummary?.NumAlertsOpen.ToString() : Dash;

    private string ClosedCount => _hasInitialLoad ? _alertSummary?.NumAlertsClosed.ToString() : Dash;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Emits a style rule so the accent class on the paper below gets the configured accent
        // colour.
        builder.OpenElement(0, "style");
        builder.AddMarkupContent(1, "\n    .alertsummaryitemaccent {\n        background-color: ");
        builder.AddContent(2, GarvolinClientConfiguration.AccentColor);
        builder.AddMarkupContent(3, ";\n    }\n");
        builder.CloseElement();

        // The dialog is added ahead of the skeleton check, so it is in the tree whether or not the
        // first fetch has finished.
        if (IsSchwabCompany)
        {
            RenderOtpDialog(builder);
        }

        if (!_hasInitialLoad)
        {
            // The skeleton's width matches the paper's min-width (340px for IsZenvevelCompany,
            // 162px otherwise) and its 124px height, so the card keeps its size when data arrives.
            builder.OpenComponent<SkeletonRectangleRounded>(32);
            builder.AddComponentParameter(33, "Width", Width);
            builder.AddComponentParameter(34, "Height", "124px");
            builder.CloseComponent();
            return;
        }

        // Sequence numbers are fixed literals that Blazor's diff uses to match frames between
        // renders; a new frame needs its own unused literal, never a computed one.
        builder.OpenComponent<MudPaper>(35);
        builder.AddComponentParameter(36, "Style", PaperStyle);
        builder.AddComponentParameter(37, Class, "pa-2 d-flex flex-grow-1 alertsummaryitemaccent");
        builder.AddAttribute(38, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<MudLink>(39);
            // The whole card is clickable through ClickHandlerAsync and is disabled while
            // _isLoading is true.
            paper.AddComponentParameter(40, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ClickHandlerAsync));
            paper.AddComponentParameter(41, "Underline", Underline.None);
            paper.AddComponentParameter(42, "Disabled", _isLoading);
            paper.AddComponentParameter(43, Class, "d-flex flex-grow-1");
            paper.AddAttribute(44, "ChildContent", (RenderFragment)(link =>
            {
                link.OpenComponent<MudStack>(45);
                link.AddComponentParameter(46, "Justify", Justify.SpaceBetween);
                link.AddComponentParameter(47, "AlignItems", AlignItems.Center);
                link.AddComponentParameter(48, Class, "flex-grow-1");
                link.AddAttribute(49, "ChildContent", (RenderFragment)RenderAlertBody);
                link.CloseComponent();
            }));
            paper.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderOtpDialog(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Telerik.Blazor.Components.TelerikWindow>(4);
        builder.AddComponentParameter(5, "Modal", true);
        // Visible and VisibleChanged form a two-way binding with _showOtpDialog.
        builder.AddComponentParameter(6, "Visible", _showOtpDialog);
        builder.AddComponentParameter(7, "VisibleChanged",
            EventCallback.Factory.Create<bool>(this, value => _showOtpDialog = value));
        builder.AddAttribute(8, "WindowTitle", (RenderFragment)(title =>
            title.AddMarkupContent(9, "<strong>Enter Symantec VIP One Time Passcode</strong>")));
        builder.AddAttribute(10, "WindowContent", (RenderFragment)(content =>
        {
            content.OpenElement(11, "div");
            content.AddAttribute(12, "class", "simple-form");
            content.AddMarkupContent(13, "<img src=\"https://assets.example/images/symantec-vip-access-logo.png\" alt=\"Symantec VIP Logo\" width=\"86\" height=\"39\">\n                ");
            content.OpenElement(14, "div");
            content.AddAttribute(15, "class", "form-group");
            content.AddMarkupContent(16, "<label for=\"otpcode\">Passcode</label>\n                    ");
            content.OpenElement(17, "input");
            content.AddAttribute(18, "type", "text");
            content.AddAttribute(19, "class", "form-control");
            content.AddAttribute(20, "id", "otpcode");
            content.AddAttribute(21, "placeholder", "Enter Symantec One Time Passcode");
            // The value attribute and onchange binder bind the input to _otpCode when the browser
            // fires change; SetUpdatesAttributeName tells the renderer that this binder updates
            // the value attribute.
            content.AddAttribute(22, "value", BindConverter.FormatValue(_otpCode));
            content.AddAttribute(23, "onchange",
                EventCallback.Factory.CreateBinder(this, value => _otpCode = value, _otpCode));
            content.SetUpdatesAttributeName("value");
            content.CloseElement();
            content.CloseElement();
            content.AddMarkupContent(24, "\n                ");
            content.OpenElement(25, "button");
            // Submit calls SubmitOtpForm, which sends whatever _otpCode holds at that moment.
            content.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitOtpForm));
            content.AddAttribute(27, "class", "btn btn-primary");
            content.AddContent(28, "Submit");
            content.CloseElement();
            content.CloseElement();
        }));
        builder.AddAttribute(29, "WindowActions", (RenderFragment)(actions =>
        {
            // The Close action hides the window through VisibleChanged.
            actions.OpenComponent<Telerik.Blazor.Components.WindowAction>(30);
            actions.AddComponentParameter(31, "Name", "Close");
            actions.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderAlertBody(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(50);
        builder.AddComponentParameter(51, "Color", Color.Secondary);
        builder.AddComponentParameter(52, "Typo", Typo.subtitle1);
        builder.AddAttribute(53, "ChildContent", (RenderFragment)(text => text.AddContent(54, GetAlertTitle())));
        builder.CloseComponent();

        // ButtonText is non-empty only for the IsSchwabCompany card in an enrollment, passcode or
        // error state, so these cases replace the counts with one full-width button.
        if (!string.IsNullOrEmpty(ButtonText))
        {
            builder.OpenComponent<MudTooltip>(55);
            builder.AddComponentParameter(56, "Text", TooltipText);
            builder.AddComponentParameter(57, "Inline", false);
            builder.AddComponentParameter(58, "RootStyle", "width: 100%;");
            builder.AddAttribute(59, "ChildContent", (RenderFragment)(tooltip =>
            {
                tooltip.OpenComponent<MudButton>(60);
                tooltip.AddComponentParameter(61, "Color", Color.Tertiary);
                tooltip.AddComponentParameter(62, "Variant", Variant.Filled);
                tooltip.AddComponentParameter(63, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ClickHandlerAsync));
                tooltip.AddComponentParameter(64, "FullWidth", true);
                tooltip.AddComponentParameter(65, "Disabled", _isLoading);
                tooltip.AddAttribute(66, "ChildContent", (RenderFragment)(button =>
                {
                    // While loading, the button shows a small spinner in place of its text.
                    if (_isLoading)
                    {
                        button.OpenComponent<MudProgressCircular>(67);
                        button.AddComponentParameter(68, Class, "ms-n1");
                        button.AddComponentParameter(69, "Color", Color.Secondary);
                        button.AddComponentParameter(70, "Size", Size.Small);
                        button.AddComponentParameter(71, "Indeterminate", true);
                        button.CloseComponent();
                        return;
                    }

                    button.AddContent(72, ButtonText);
                }));
                tooltip.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(73, "\n                    <div></div>");
            return;
        }

        // Zenvevel shows three ticket counts that each navigate to a workflow tab. Every other
        // provider falls through to the Day and Month counts.
        if (IsZenvevelCompany)
        {
            builder.OpenComponent<MudStack>(74);
            builder.AddComponentParameter(75, "Row", true);
            builder.AddComponentParameter(76, "Justify", Justify.SpaceEvenly);
            builder.AddComponentParameter(77, "AlignItems", AlignItems.Center);
            builder.AddComponentParameter(78, "Style", "width: 100%;");
            builder.AddAttribute(79, "ChildContent", (RenderFragment)(stack =>
            {
                // Needs Attention and Open both navigate to the open tab; only Closed uses the
                // closed tab path.
                stack.OpenComponent<ZenvevelAlertCount>(80);
                stack.AddComponentParameter(81, "TooltipText", NeedsAttentionTooltip);
                stack.AddComponentParameter(82, "Count", NeedsAttentionCount);
                stack.AddComponentParameter(83, "Disabled", _isLoading);
                stack.AddComponentParameter(84, "OnClickPath", _openTabPath);
                stack.AddComponentParameter(85, "ButtonText", "Needs Attention");
                stack.AddComponentParameter(86, "NeedsAttention", true);
                stack.CloseComponent();
                stack.AddMarkupContent(87, "\n                        ");
                stack.OpenComponent<ZenvevelAlertCount>(88);
                stack.AddComponentParameter(89, "TooltipText", "Open Tickets");
                stack.AddComponentParameter(90, "Count", OpenCount);
                stack.AddComponentParameter(91, "Disabled", _isLoading);
                stack.AddComponentParameter(92, "OnClickPath", _openTabPath);
                stack.AddComponentParameter(93, "ButtonText", "Open");
                stack.CloseComponent();
                stack.AddMarkupContent(94, "\n                        ");
                stack.OpenComponent<ZenvevelAlertCount>(95);
                stack.AddComponentParameter(96, "TooltipText", "Closed Tickets");
                stack.AddComponentParameter(97, "Count", ClosedCount);
                stack.AddComponentParameter(98, "Disabled", _isLoading);
                stack.AddComponentParameter(99, "OnClickPath", _closedTabPath);
                stack.AddComponentParameter(100, "ButtonText", "Closed");
                stack.CloseComponent();
            }));
            builder.CloseComponent();
            return;
        }

        // Day comes from NumAlertsToday and Month from NumAlerts, both under one tooltip that
        // reads Click here for details for providers other than IsSchwabCompany.
        builder.OpenComponent<MudTooltip>(101);
        builder.AddComponentParameter(102, "Text", TooltipText);
        builder.AddComponentParameter(103, "Inline", false);
        builder.AddComponentParameter(104, "RootClass", "d-flex");
        builder.AddAttribute(105, "ChildContent", (RenderFragment)(tooltip =>
        {
            tooltip.OpenComponent<MudStack>(106);
            tooltip.AddComponentParameter(107, "Row", true);
            tooltip.AddComponentParameter(108, "Justify", Justify.SpaceEvenly);
            tooltip.AddComponentParameter(109, "AlignItems", AlignItems.Center);
            tooltip.AddComponentParameter(110, "Style", "width: 100%;");
            tooltip.AddAttribute(111, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<GenericAlertCount>(112);
                stack.AddComponentParameter(113, "Count", DayCount);
                stack.AddComponentParameter(114, "Label", "Day");
                stack.CloseComponent();
                stack.AddMarkupContent(115, "\n                            ");
                stack.OpenComponent<GenericAlertCount>(116);
                stack.AddComponentParameter(117, "Count", TotalCount);
                stack.AddComponentParameter(118, "Label", "Month");
                stack.CloseComponent();
            }));
            tooltip.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        // Runs once, and Blazor awaits it before the first OnParametersSetAsync, so the flag is
        // known when access is first checked.
        _isNewSchwabEnabled = await FeatureFlagService.IsEnabledAsync("GARVOLIN-477-Schwab-Enrollment-OAuth-Api-Migration");
    }

    protected override async Task OnParametersSetAsync()
    {
        ApplyBrandAndStylingChanges();
        // Access is queried again on each parameter set, so a later grant is seen the next time
        // parameters arrive.
        if (IsSchwabCompany && _isNewSchwabEnabled)
        {
            _isSchwabAccessGranted = await SchwabAuthService.HasUserGrantedAccessAsync();
        }

        // Every parameter set cancels the running loop and starts a new one with an immediate
        // fetch; awaiting the loop keeps this method's task pending while polling runs.
        await StartUpdateAlertSummaryTimer();
    }

    private string GetButtonText()
    {
        // Order matters: enrollment wins over passcode, which wins over the error flag. For
        // example, with the flag on and access not granted, the text is Enroll Now whatever status
        // is stored.
        if (!IsSchwabCompany) return string.Empty;
        if (EnrollmentNeeded) return EnrollNow;
        if (OtpNeeded) return EnterOtpCode;
        // _isError is set when the fetched status is another error or the fetch failed.
        return _isError ? Error : string.Empty;
    }

    public void Dispose()
    {
        TryCancelAndDisposeCancellationTokenSource();
    }

    private async Task StartUpdateAlertSummaryTimer()
    {
        // Cancelling before the source is replaced makes the previous loop's Task.Delay throw
        // TaskCanceledException and end.
        TryCancelAndDisposeCancellationTokenSource();
        _cancellationTokenSource = new CancellationTokenSource();
        // Each loop keeps the token it started with, so a loop that a restart cancelled ends even
        // if it was awaiting a fetch at the time.
        var cancellationToken = _cancellationTokenSource.Token;

        while (!cancellationToken.IsCancellationRequested)
        {
            try
            {
                // Example: for providers other than IsSchwabCompany, every successful fetch
                // returns true, so they refresh every five minutes; an OtpNeeded status returns
                // false and stops the loop until SubmitOtpForm restarts it.
                var updateSuccessful = await UpdateAlertSummary();
                if (updateSuccessful)
                {
                    // Dispose or a restart cancels this delay, which throws TaskCanceledException
                    // and ends the loop.
                    await Task.Delay(_updateInterval, cancellationToken);
                    continue;
                }

                // A false result stops polling, and the card keeps showing the status the fetch
                // just stored.
                break;
            }
            catch (TaskCanceledException)
            {
                // We canceled the task. This is expected to happen.
                break;
            }
            catch (Exception exception)
            {
                // On any other failure the skeleton is dropped so the card renders with whatever
                // summary it last held, a Schwab card shows its error button, and polling stops.
                Console.WriteLine(exception);
                _isError = true;
                _hasInitialLoad = true;
                StateHasChanged();
                break;
            }
        }
    }

    private async Task ClickHandlerAsync()
    {
        // Clicks before the first load are ignored because the status that picks the action is not
        // known yet.
        if (!_hasInitialLoad) return;
        // The switch compares the id's string form with the SingleSignOnProviderIds constants.
        switch (SingleSignOnProvider.Id.ToString())
        {
            case SingleSignOnProviderIds.Schwab:
                await HandleSchwabOnClick();
                break;
            case SingleSignOnProviderIds.Zenvevel:
                NavigationManager.NavigateTo("/bifsworkflow");
                break;
            default:
                // Example: a provider named "A B&C" loses its spaces to "AB&C", which is escaped
                // to "AB%26C" and appended after AlertDetails.
                NavigationManager.NavigateTo($"{PageConstants.AlertDetails}/{Uri.EscapeDataString(SingleSignOnProvider.Name.Replace(" ", ""))}");
                break;
        }
    }

    private async Task HandleSchwabOnClick()
    {
        // Same order as GetButtonText, so the action matches the label the user clicked.
        if (EnrollmentNeeded)
        {
            await EnrollNowAsync();
        }
        else if (OtpNeeded)
        {
            _showOtpDialog = true;
        }
        else
        {
            NavigationManager.NavigateTo($"{PageConstants.AlertDetails}/{Uri.EscapeDataString(SingleSignOnProvider.Name.Replace(" ", ""))}");
        }
    }

    private async Task EnrollNowAsync()
    {
        // Blazor re-renders when this handler first yields, so the spinner shows while the
        // enrollment call is awaited, and again when the handler completes after the flag is
        // cleared.
        _isLoading = true;
        try
        {
            if (_isNewSchwabEnabled)
            {
                // New flow: opens the app's own enrollment route, as an absolute URL, in a new tab
                // through a JS function.
                var enrollmentUrl = NavigationManager.ToAbsoluteUri("/schwab/authorization/enrollment").ToString();
                await JsRuntime.InvokeVoidAsync(SchwabApiFunctionsOpenInNewTab, enrollmentUrl);
            }
            else
            {
                // Old flow: fetches the enrollment page data, then passes its URL, encoded source
                // data and signature, plus two fixed numbers, to the JS window function; the bool
                // result is not used.
                var enrollmentPage = await SchwabService.RetrieveEnrollmentPage();
                await JsRuntime.InvokeAsync<bool>(SchwabApiFunctionsOpenWindow,
                    enrollmentPage.EnrollmentUrl, enrollmentPage.SourceDataEncoded, enrollmentPage.DigitalSignatureEncoded, 630,
                    660);
            }
        }
        catch (Exception exception)
        {
            // A failure is logged and not rethrown, so the card and button are enabled again.
            Console.WriteLine(exception);
        }

        _isLoading = false;
    }

    private async Task<bool> UpdateAlertSummary()
    {
        _isLoading = true;
        // While the new flow is on and access is not granted, no fetch is made. Returning true
        // keeps the loop ticking, but _isSchwabAccessGranted changes only in OnParametersSetAsync,
        // so each tick takes this branch again.
        if (IsSchwabCompany && _isNewSchwabEnabled && !_isSchwabAccessGranted)
        {
            _isLoading = false;
            _hasInitialLoad = true;
            StateHasChanged();
            return true;
        }
        // With no catch here, a failed fetch still clears loading and ends the skeleton in
        // finally, and the exception then reaches the loop's handler.
        try
        {
            _alertSummary = await GarvolinGateway.RetrieveAlertSummary(SingleSignOnProvider.Id);
            // Only OtherError sets the error flag; the enrollment and passcode statuses have
            // labels of their own.
            _isError = ApiStatus.Equals(UserApiStatus.OtherError);
            _extraClass = AlertsNavMenuClickable;
        }
        finally
        {
            _isLoading = false;
            _hasInitialLoad = true;
            StateHasChanged();
        }

        // Providers other than IsSchwabCompany keep polling after any successful fetch; the
        // IsSchwabCompany card keeps polling only while its status is Normal.
        return !IsSchwabCompany || ApiStatus.Equals(UserApiStatus.Normal);
    }

    private bool IsEnrollmentNeeded()
    {
        return (IsSchwabCompany && _isNewSchwabEnabled && !_isSchwabAccessGranted) ||
                        ApiStatus.Equals(UserApiStatus.EnrollmentNeeded);
    }

    private string GetTooltipText()
    {
        return IsSchwabCompany ? GetTooltipTextForSchwab() : ClickHereForDetails;
    }

    private string GetTooltipTextForSchwab()
    {
        // Reads the stored status directly; any status other than the three named here, OtherError
        // included, gives the generic error text.
        var userApiStatus = new UserApiStatus(_alertSummary.ErrorCode);
        if (userApiStatus.Equals(UserApiStatus.Normal))
        {
            return ClickHereForDetails;
        }

        if (userApiStatus.Equals(UserApiStatus.EnrollmentNeeded))
        {
            return ClickToEnroll;
        }

        if (userApiStatus.Equals(UserApiStatus.OtpNeeded))
        {
            return EnterOtpCode;
        }

        return AnErrorOccurred;
    }

    /// <summary>
    /// Closes the dialog and clears the entered code before restarting polling. The restart is
    /// needed because the loop stops whenever Schwab reports a status other than Normal; a failed
    /// submit restarts it too, and the fetched status then asks for the passcode again.
    /// </summary>
    private async Task SubmitOtpForm()
    {
        _showOtpDialog = false;
        try
        {
            // The reply is discarded; the fresh status comes from the fetch that the restart below
            // starts.
            await GarvolinGateway.RetrieveUserStatus(SingleSignOnProvider.Id, _otpCode);
        }
        catch (Exception exception)
        {
            Console.WriteLine(exception);
        }
        _otpCode = string.Empty;
        await StartUpdateAlertSummaryTimer();
    }

    private void ApplyBrandAndStylingChanges()
    {
        if (IsSchwabCompany)
        {
            _buttonColorAttributes = new Dictionary<string, object> { { Class, IntegrityActionBackground } };
        }
    }

    private void TryCancelAndDisposeCancellationTokenSource()
    {
        try
        {
            // Cancel on a source that was already disposed throws ObjectDisposedException, which
            // the catch logs; Dispose in finally still runs, and calling it again has no further
            // effect.
            _cancellationTokenSource?.Cancel();
        }
        catch (Exception exception)
        {
            Console.WriteLine(exception);
        }
        finally
        {
            _cancellationTokenSource?.Dispose();
        }
    }

    private bool IsSchwabCompany => SingleSignOnProvider.Id == SingleSignOnProviders.Schwab.Id;

    private bool IsZenvevelCompany => SingleSignOnProvider.Id == SingleSignOnProviders.Zenvevel.Id;

    private string GetAlertTitle()
    {
        // Two provider ids map to fixed titles; every other provider shows its own Name.
        return SingleSignOnProvider.Id.ToString() switch
        {
            SingleSignOnProviderIds.Docupace => "New Accounts",
            SingleSignOnProviderIds.Zenvevel => "Service Requests",
            _ => SingleSignOnProvider.Name,
        };
    }

    /// <summary>
    /// Keep these widths in step with PaperStyle so the skeleton and the loaded card match.
    /// </summary>
    private string Width => IsZenvevelCompany ? "340px" : "162px";

    private string PaperStyle => $"min-width: {(IsZenvevelCompany?"340":"162")}px; min-height: 124px;";
}
