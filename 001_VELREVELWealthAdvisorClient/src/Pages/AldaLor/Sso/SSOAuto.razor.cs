/*
 * Starts a single sign-on login to an external provider as soon as the page receives its
 * parameters, with content shown only to authorized users. On the first parameter set it checks
 * whether the user has a stored SSO username for the provider, and if so it asks the SSO service
 * to submit a login form into an empty div captured in the render tree. One provider takes its own
 * path, which is chosen by a feature flag that is read during initialization. The Message and
 * ShowRetryButton properties derive what the page shows from three flags, and after the first
 * attempt a Retry button calls LogIn again.
 */
using VELREVEL.WealthAdvisor.Client.Services;
using VELREVEL.WealthAdvisor.Client.Shared;
using VELREVEL.WealthAdvisor.Client.Shared.User;
using VELREVEL.WealthAdvisor.Shared;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;


namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Sso
{
    public class SSOAuto : ComponentBase
    {
        [Inject]
        private IHttpFeatureFlagService FeatureFlagService { get; set; } = null!;

        [Inject]
        private IUserProvider UserProvider { get; set; } = null!;

        [Inject]
        private IGarvolinSsoService GarvolinSsoService { get; set; } = null!;

        private string _loggingInMessage = string.Empty;
        private string _loggedInMessage = string.Empty;
        private string _noUserMessage = string.Empty;
        private ElementReference _formElementReference;

        /// <summary>
        /// Starts true so the first render shows the logging-in text and the loader dots before
        /// LogIn has finished.
        /// </summary>
        private bool _isTriggeringLogin = true;
        private bool _hasTriggeredLogin;
        private bool _hasSsoUser;

        private bool _isNewNetXSsoMethodEnabled;

        /// <summary>
        /// Passed as the final argument to both submit calls in DoPershingSsoLogin.
        /// </summary>
        private const string BrokersFinProductCode = "BROKERSFIN";

        /// <summary>
        /// Treated as required, because SetMessages and LogIn dereference it without a null check.
        /// </summary>
        [Parameter]
        public SingleSignOnProvider SingleSignOnProvider { get; set; } = null!;

        /// <summary>
        /// The Id of the native element (e.g. Account, Household, Advisor).
        /// </summary>
        [Parameter]
        public string? Context { get; set; }

        /// <summary>
        /// The Id of the provider under the native element (e.g. Broker Dealer Account Id).
        /// </summary>
        [Parameter]
        public string? Id { get; set; }

        /// <summary>
        /// Example trace: after LogIn finishes with _hasSsoUser true, _isTriggeringLogin is false
        /// and _hasTriggeredLogin is true, so the logged-in text is shown; with _hasSsoUser false,
        /// the same state gives the no-user text.
        /// </summary>
        private string Message =>
            _isTriggeringLogin ? _loggingInMessage : _hasTriggeredLogin && _hasSsoUser ? _loggedInMessage : _noUserMessage;

        /// <summary>
        /// The Retry button stays hidden during an attempt and appears after the first one ends,
        /// whether or not a user was found.
        /// </summary>
        private bool ShowRetryButton => !(_isTriggeringLogin) && _hasTriggeredLogin;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudContainer>(0);
            builder.AddComponentParameter(1, "MaxWidth", MaxWidth.Medium);
            builder.AddComponentParameter(2, "Class", "pa-4");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(containerBuilder =>
            {
                containerBuilder.OpenComponent<AuthorizeView>(4);
                containerBuilder.AddAttribute(5, "Authorized", (RenderFragment<AuthenticationState>)(context => authorizedBuilder =>
                {
                    authorizedBuilder.OpenComponent<MudStack>(6);
                    authorizedBuilder.AddComponentParameter(7, "AlignItems", AlignItems.Center);
                    authorizedBuilder.AddComponentParameter(8, "Spacing", 4);
                    authorizedBuilder.AddAttribute(9, "ChildContent", (RenderFragment)(stackBuilder =>
                    {
                        stackBuilder.OpenComponent<MudText>(10);
                        stackBuilder.AddComponentParameter(11, "Typo", Typo.h4);
                        stackBuilder.AddAttribute(12, "ChildContent", (RenderFragment)(textBuilder =>
                        {
                            textBuilder.AddContent(13, Message);
                        }));
                        stackBuilder.CloseComponent();

                        if (ShowRetryButton)
                        {
                            stackBuilder.OpenComponent<MudButton>(14);
                            stackBuilder.AddComponentParameter(15, "Variant", Variant.Filled);
                            stackBuilder.AddComponentParameter(16, "Color", Color.Primary);
                            stackBuilder.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, LogIn));
                            stackBuilder.AddAttribute(18, "ChildContent", (RenderFragment)(buttonBuilder =>
                            {
                                buttonBuilder.AddContent(19, "Retry");
                            }));
                            stackBuilder.CloseComponent();
                        }

                        if (_isTriggeringLogin)
                        {
                            stackBuilder.OpenComponent<LoaderDots>(20);
                            stackBuilder.CloseComponent();
                        }
                    }));
                    authorizedBuilder.CloseComponent();

                    // Empty div whose element reference is handed to the SSO service as the place
                    // where the login form is submitted.
                    authorizedBuilder.OpenElement(22, "div");
                    authorizedBuilder.AddElementReferenceCapture(23, value => _formElementReference = value);
                    authorizedBuilder.CloseElement();
                }));
                containerBuilder.AddAttribute(24, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => notAuthorizedBuilder =>
                {
                    notAuthorizedBuilder.OpenComponent<MudStack>(25);
                    notAuthorizedBuilder.AddComponentParameter(26, "AlignItems", AlignItems.Center);
                    notAuthorizedBuilder.AddAttribute(27, "ChildContent", (RenderFragment)(stackBuilder =>
                    {
                        stackBuilder.OpenComponent<MudText>(28);
                        stackBuilder.AddComponentParameter(29, "Typo", Typo.h5);
                        stackBuilder.AddAttribute(30, "ChildContent", (RenderFragment)(textBuilder =>
                        {
                            textBuilder.AddContent(31, "I'm sorry, I can't display anything until you log in");
                        }));
                        stackBuilder.CloseComponent();
                    }));
                    notAuthorizedBuilder.CloseComponent();
                }));
                containerBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Called on every parameter set, so the text follows the provider's current Name.
        /// </summary>
        private void SetMessages()
        {
            _loggingInMessage = $"Logging in to {SingleSignOnProvider.Name}";
            _loggedInMessage = $"Logged in to {SingleSignOnProvider.Name} in new tab";
            _noUserMessage = $"Cannot locate {SingleSignOnProvider.Name} User Id";
        }

        protected override async Task OnInitializedAsync()
        {
            // ComponentBase awaits OnInitializedAsync before OnParametersSet runs, so the flag is
            // already known when LogIn first runs.
            _isNewNetXSsoMethodEnabled = await FeatureFlagService.IsEnabledAsync("GARVOLIN-490-NetX360-SSO-Login");
        }

        protected override void OnParametersSet()
        {
            SetMessages();
        }

        protected override async Task OnParametersSetAsync()
        {
            // Only the first parameter set triggers an automatic login; later parameter changes
            // don't look up the user again or start another attempt.
            if (_hasTriggeredLogin == false)
            {
                _hasSsoUser = await UserProvider.HasSsoUsername(SingleSignOnProvider.Id);

                await LogIn();
            }
        }

        /// <summary>
        /// A Retry reuses the _hasSsoUser value found on first load.
        /// </summary>
        private async Task LogIn()
        {
            // Set first, so the guard in OnParametersSetAsync blocks any repeat and
            // ShowRetryButton can turn true once the attempt ends.
            _hasTriggeredLogin = true;

            if (_hasSsoUser)
            {
                // Set to true again on a retry, so the logging-in text and dots return while the
                // submit is running.
                _isTriggeringLogin = true;

                try
                {
                    if (SingleSignOnProvider.Id == SingleSignOnProviders.Pershing.Id)
                    {
                        await DoPershingSsoLogin();
                    }
                    else
                    {
                        // Forwards the page's Context and Id parameters, with null as the final
                        // argument.
                        await GarvolinSsoService.SubmitFormBasicAsync(SingleSignOnProvider.Id, _formElementReference, Context, Id, null);
                    }
                }
                catch (Exception e)
                {
                    // Only the message is written; the exception is swallowed, so the reset below
                    // still runs.
                    Console.WriteLine(e.Message);
                }
            }

            // When no SSO user exists, the only changes LogIn makes are this one and
            // _hasTriggeredLogin, so the no-user text and the Retry button are shown.
            _isTriggeringLogin = false;
        }

        private async Task DoPershingSsoLogin()
        {
            // When the flag is on, the basic submit is used without Context or Id; when it is off,
            // the frame submit is used with a fresh GUID string generated for each attempt.
            if (_isNewNetXSsoMethodEnabled)
            {
                await GarvolinSsoService.SubmitFormBasicAsync(SingleSignOnProvider.Id, _formElementReference, null, null, BrokersFinProductCode);
            }
            else
            {
                await GarvolinSsoService.SubmitFormFrameAsync(SingleSignOnProvider.Id, _formElementReference, Guid.NewGuid().ToString(), BrokersFinProductCode);
            }
        }
    }
}
