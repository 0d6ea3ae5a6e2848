/*
 * Shows the alert page for one single sign-on provider, picked by matching the routed company name
 * against the providers that have alerts. Rendering happens only for authenticated users. A ticker
 * click or a preset selection chooses a subscription, and that switches the hint text for the
 * provider's alert grid. The hint's link submits a single sign-on form into a holder div captured
 * by element reference. For Pershing, a feature flag read at initialization chooses between basic
 * and frame submission.
 */
using VELREVEL.WealthAdvisor.Client.Extensions;
using VELREVEL.WealthAdvisor.Client.Services;
using VELREVEL.WealthAdvisor.Shared;
using VELREVEL.WealthAdvisor.Shared.Docupace;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace VELREVEL.WealthAdvisor.Client.Shared.AldaLor;

/// <summary>
/// The company segment is compared case-insensitively with provider names in Prepare; a name
/// matching no provider makes First throw.
/// </summary>
[Route("/alertdetails/{company}")]
public class AlertDetails : ComponentBase
{
    [Parameter]
    public string Company { get; set; }

    /// <summary>
    /// An empty value means no alert category is selected, so BuildSubscriptionContent shows the
    /// hint instead of a grid.
    /// </summary>
    private string CurrentSubscription { get; set; } = "";
    private string CurrentSubscriptionName { get; set; } = "";

    [Inject] private IHttpFeatureFlagService FeatureFlagService { get; set; }
    [Inject] private IGarvolinSsoService GarvolinSsoService { get; set; }

    /// <summary>
    /// Set by the element capture in BuildAuthorizedContent and handed to the SSO service as the
    /// form target, so it holds a value only after the visible branch has rendered.
    /// </summary>
    private ElementReference _formElementReference;
    private SingleSignOnProvider SingleSignOnProvider { get; set; }
    private bool IsVisible { get; set; }
    private string TickerTitle { get; set; }
    private bool ShowTopAlerts { get; set; }

    /// <summary>
    /// Read once in OnInitializedAsync; it only affects how Pershing logins are submitted.
    /// </summary>
    private bool _isNewNetXSsoMethodEnabled;

    private const string BrokersFinProductCode = "BROKERSFIN";

    /// <summary>
    /// The authorized fragment ignores the authentication state and always delegates to
    /// BuildAuthorizedContent.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        RenderFragment<AuthenticationState> authorizedContent = context => BuildAuthorizedContent;
        RenderFragment<AuthenticationState> notAuthorizedContent = context => notAuthorizedBuilder =>
            notAuthorizedBuilder.AddMarkupContent(48, "<p>I'm sorry, I can't display anything until you log in</p>");

        builder.OpenComponent<AuthorizeView>(0);
        builder.AddAttribute(1, "Authorized", authorizedContent);
        builder.AddAttribute(47, "NotAuthorized", notAuthorizedContent);
        builder.CloseComponent();
    }

    private void BuildAuthorizedContent(RenderTreeBuilder builder)
    {
        if (IsVisible)
        {
            // The alert layout becomes the child content of the enrollment notice, which also
            // receives the provider id.
            RenderFragment alertContent = BuildAlertContent;

            builder.OpenComponent<SchwabEnrollmentNotice>(2);
            builder.AddComponentParameter(3, "SingleSignOnProviderId", SingleSignOnProvider.Id);
            builder.AddAttribute(4, "ChildContent", alertContent);
            builder.CloseComponent();

            // Holder for the single sign on form
            builder.OpenElement(44, "div");
            builder.AddElementReferenceCapture(45, value => _formElementReference = value);
            builder.CloseElement();
        }
        else
        {
            // Shown while IsVisible is false, such as during the render Blazor makes while
            // OnInitializedAsync awaits the feature flag, before OnParametersSet runs Prepare.
            builder.OpenComponent<LoaderDots>(46);
            builder.CloseComponent();
        }
    }

    private void BuildAlertContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "container-fluid h-100 d-flex flex-column");

        // Prepare sets this false only for Docupace, so that provider gets no ticker group.
        if (ShowTopAlerts)
        {
            RenderFragment tickerContent = BuildTickerContent;

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "row");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "col");
            builder.OpenComponent<Layout.Group>(11);
            builder.AddComponentParameter(12, "Title", TickerTitle);
            builder.AddAttribute(13, "ChildContent", tickerContent);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        RenderFragment subscriptionContent = BuildSubscriptionContent;

        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "row pt-3");
        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "col");
        builder.OpenComponent<Layout.Group>(21);
        // For providers other than Docupace, this title is empty until a ticker item is clicked.
        builder.AddComponentParameter(22, "Title", CurrentSubscriptionName);
        builder.AddAttribute(23, "ChildContent", subscriptionContent);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }

    private void BuildTickerContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AlertTicker>(14);
        builder.AddComponentParameter(15, "SingleSignOnProviderId", SingleSignOnProvider.Id);
        // The callback is created with this component as receiver, so after ClickHandler updates
        // the selection the component re-renders and shows the matching grid.
        builder.AddComponentParameter(16, "OnClick", EventCallback.Factory.Create<string>(this, ClickHandler));
        builder.CloseComponent();
    }

    private void BuildSubscriptionContent(RenderTreeBuilder builder)
    {
        // With a selection, the grid is chosen by provider; a provider id matching none of the
        // three cases renders nothing here but still skips the hint.
        if (!string.IsNullOrEmpty(CurrentSubscription))
        {
            // Show the alert grid of the current sso provider
            switch (SingleSignOnProvider.Id.ToString())
            {
                case SingleSignOnProviderIds.Schwab:
                    builder.OpenComponent<SchwabAlertDetailsGrid>(24);
                    builder.AddComponentParameter(25, "AlertSubscriptionType", CurrentSubscription);
                    builder.CloseComponent();
                    break;
                case SingleSignOnProviderIds.Docupace:
                    builder.OpenComponent<DocupaceAlertDetailsGrid>(26);
                    builder.AddComponentParameter(27, "AlertSubscriptionType", CurrentSubscription);
                    builder.CloseComponent();
                    break;
                case SingleSignOnProviderIds.Pershing:
                    builder.OpenComponent<PershingAlertDetailsGrid>(28);
                    builder.AddComponentParameter(29, "AlertSubscriptionType", CurrentSubscription);
                    builder.CloseComponent();
                    break;
            }

            return;
        }

        // With no selection, a centered hint prompts the user to pick a category or open the
        // custodian site.
        RenderFragment hintContent = BuildHintContent;

        builder.OpenComponent<MudStack>(30);
        builder.AddComponentParameter(31, "Justify", Justify.Center);
        builder.AddComponentParameter(32, "AlignItems", AlignItems.Center);
        builder.AddAttribute(33, "ChildContent", hintContent);
        builder.CloseComponent();
    }

    private void BuildHintContent(RenderTreeBuilder builder)
    {
        RenderFragment hintText = BuildHintText;

        builder.OpenComponent<MudText>(34);
        builder.AddAttribute(35, "ChildContent", hintText);
        builder.CloseComponent();
    }

    private void BuildHintText(RenderTreeBuilder builder)
    {
        RenderFragment linkText = linkBuilder => linkBuilder.AddContent(41, "Custodian");

        builder.AddMarkupContent(36, "\n    Select one of the above alert categories to see more information. Please\n    visit the ");
        builder.OpenComponent<MudLink>(37);
        // The link does not navigate; clicking it starts the single sign-on submission for the
        // current provider.
        builder.AddComponentParameter(38, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SsoAuthClickHandler));
        builder.AddComponentParameter(39, "Underline", Underline.Always);
        builder.AddAttribute(40, "ChildContent", linkText);
        builder.CloseComponent();
        builder.AddMarkupContent(42, "\n    to view more alert categories.\n");
    }

    protected override async Task OnInitializedAsync()
    {
        _isNewNetXSsoMethodEnabled = await FeatureFlagService.IsEnabledAsync("GARVOLIN-490-NetX360-SSO-Login");
    }


    protected override void OnParametersSet()
    {
        // Runs on every parameter change, so routing to another company re-selects the provider
        // and resets the subscription.
        Prepare();
    }

    private void Prepare()
    {
        // Get the SingleSignOnProvider
        SingleSignOnProvider = SingleSignOnProviderAlerts.GetSingleSignOnProvidersWithAlerts()
            .First(x => x.Name.Equals(Company, StringComparison.OrdinalIgnoreCase));

        // Set the title for the alert ticker
        TickerTitle = SingleSignOnProvider.Name + " Top Alerts";

        // Show the alert details sso component
        IsVisible = true;

        // Set the active quick filter button and hide the tops on the grid for specific sso providers
        if (SingleSignOnProvider.Id == SingleSignOnProviders.Docupace.Id)
        {
            // Docupace starts with the "All" subscription selected, so its grid appears at once
            // without a ticker.
            CurrentSubscription = "All";
            CurrentSubscriptionName = DocupaceAlertSubscription.All.PrettyName;
            ShowTopAlerts = false;
        }
        else
        {
            // Other providers start with nothing selected and show the hint until a ticker item is
            // clicked.
            CurrentSubscription = "";
            CurrentSubscriptionName = "";
            ShowTopAlerts = true;
        }

        // Requests a render so the new provider, title and selection are shown.
        StateHasChanged();
    }

    private void ClickHandler(string subscriptionClicked)
    {
        CurrentSubscription = subscriptionClicked;
        // The group title is derived from the clicked key by the ToSplitCamelCaseString extension.
        CurrentSubscriptionName = CurrentSubscription.ToSplitCamelCaseString();
    }

    private async Task SsoAuthClickHandler()
    {
        // Pershing goes through DoPershingSsoLogin; every other provider uses basic submission
        // without a product code.
        if (SingleSignOnProvider.Id == SingleSignOnProviders.Pershing.Id)
        {
            await DoPershingSsoLogin();
        }
        else
        {
            await GarvolinSsoService.SubmitFormBasicAsync(SingleSignOnProvider.Id, _formElementReference);
        }
    }

    private async Task DoPershingSsoLogin()
    {
        // With the flag on, basic submission carries the product code; otherwise frame submission
        // is used with a fresh GUID string on each call.
        if (_isNewNetXSsoMethodEnabled)
        {
            await GarvolinSsoService.SubmitFormBasicAsync(SingleSignOnProvider.Id, _formElementReference, productCode: BrokersFinProductCode);
        }
        else
        {
            await GarvolinSsoService.SubmitFormFrameAsync(SingleSignOnProvider.Id, _formElementReference, Guid.NewGuid().ToString(), BrokersFinProductCode);
        }
    }
}
