/*
 * Builds the application shell: the MudBlazor theme, dialog, snackbar and popover providers, a
 * Telerik root, and an authorization view with three fragments for the full layout, a loading
 * screen and a login redirect. Once authorized, the page body sits in a MudBlazor layout with an
 * app bar, a responsive drawer, a footer and a modal privacy window. Drawer clipping follows
 * browser breakpoints from the viewport service. The component subscribes to that service after
 * its first render and unsubscribes on disposal. The drawer state, the privacy window's visibility
 * and the login guard are plain fields read during rendering.
 */
using System.Security.Claims;
using BIUsers.Authorization.Blazor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using MudBlazor.Services;
using MudBlazor.Utilities; 

namespace VELREVEL.WealthAdvisor.Client.Shared.Layout;

/// <summary>
/// Implements the viewport observer interface itself, so the service calls back into this instance.
/// It also implements IAsyncDisposable so the subscription is released when the layout is disposed.
/// </summary>
public class MainLayout : LayoutComponentBase, IBrowserViewportObserver, IAsyncDisposable
{
    [Inject]
    private IBrowserViewportService BrowserViewportService { get; set; } = null!;


    /// <summary>
    /// Bound two ways to the privacy window's Visible parameter: the footer link sets it, and the
    /// window's close action clears it through VisibleChanged.
    /// </summary>
    private bool _policyPrivacyVisible;

    /// <summary>
    /// Guards the login redirect so that repeated renders of the NotAuthorized fragment start at
    /// most one navigation per layout instance.
    /// </summary>
    private bool _loginRequested = false;
    /// <summary>
    /// Filled in OnInitializedAsync and null before that; the NotAuthorized check tolerates the
    /// null through null-conditional access.
    /// </summary>
    private ClaimsPrincipal _user = null!;

    /// <summary>
    /// Built once per instance and kept readonly, so the theme provider gets the same object on
    /// every render. Only the light palette is overridden.
    /// </summary>
    private readonly MudTheme _businessBuilderMudTheme = new()
    {
        PaletteLight = new PaletteLight
        {
            Primary = "#00549F",
            Secondary = "#0077C8",
            Info = "#0077C8",
            Surface = "#eee",
            Background = "#eee"
        }
    };
    /// <summary>
    /// Set only by breakpoint notifications; until the first one arrives the drawer gets the enum's
    /// default value.
    /// </summary>
    private MudBlazor.DrawerClipMode _clipMode;
    /// <summary>
    /// Starts closed. It is toggled by the app bar button and also updated by the drawer itself
    /// through OpenChanged.
    /// </summary>
    private bool _drawerOpen;

    /// <summary>
    /// Appended to the footer's inline style so the footer shifts right by the drawer width while
    /// the drawer is open. When open, the style reads "background-color: #051d43;margin-left:
    /// var(--mud-drawer-width-left);". When closed, it holds only the background color.
    /// </summary>
    private string FooterLeftMargin
    {
        get
        {
            if (!_drawerOpen)
                return "";
            return $"margin-left: var(--mud-drawer-width-left);";
        }
    }

    /// <summary>
    /// Called from the app bar's icon button; the re-render after that click passes the new value
    /// to the drawer's Open parameter.
    /// </summary>
    private void DrawerToggle()
    {
        _drawerOpen = !_drawerOpen;
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // Subscribing only on the first render keeps later renders from registering again.
            // fireImmediately asks for the current breakpoint right away, so _clipMode is set
            // without waiting for a resize.
            await BrowserViewportService.SubscribeAsync(this, fireImmediately: true);
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    public async ValueTask DisposeAsync()
    {
        // Removes this observer so the service stops calling back into a disposed layout.
        await BrowserViewportService.UnsubscribeAsync(this);
    }

    /// <summary>
    /// A fresh identifier for each layout instance, fixed for its lifetime, which tells this
    /// observer apart from others registered with the service.
    /// </summary>
    Guid IBrowserViewportObserver.Id { get; } = Guid.NewGuid();

    /// <summary>
    /// NotifyOnBreakpointOnly limits callbacks to breakpoint changes instead of every resize, and
    /// ReportRate throttles how often size changes are reported.
    /// </summary>
    ResizeOptions IBrowserViewportObserver.ResizeOptions { get; } = new()
    {
        ReportRate = 125,
        NotifyOnBreakpointOnly = true,
    };

    /// <summary>
    /// The service reports the concrete breakpoint: Md and wider dock the drawer, Xs and Sm clip it
    /// always.
    /// </summary>
    Task IBrowserViewportObserver.NotifyBrowserViewportChangeAsync(BrowserViewportEventArgs browserViewportEventArgs)
    {
        _clipMode = browserViewportEventArgs.Breakpoint is Breakpoint.Md or Breakpoint.Lg or Breakpoint.Xl or Breakpoint.Xxl ? MudBlazor.DrawerClipMode.Docked : MudBlazor.DrawerClipMode.Always;
        // The callback can arrive outside the renderer's synchronization context, so the re-render
        // goes through InvokeAsync. The returned task lets the service await it.
        return InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Bound to the footer link's click; the re-render that follows passes true to the privacy
    /// window's Visible parameter, which opens it.
    /// </summary>
    private void ShowPrivacyPolicy()
    {
        _policyPrivacyVisible = true;
    }

    /// <summary>
    /// Reads the authentication state only once. _user is not refreshed later, so the NotAuthorized
    /// check sees the user as of initialization.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        var authState = await AuthenticationStateProvider.GetAuthenticationStateAsync();
        _user = authState.User;
    }

    /// <summary>
    /// Injected properties are set before OnInitializedAsync runs, so this provider is ready when
    /// _user is read.
    /// </summary>
    [Inject] 
    AuthenticationStateProvider AuthenticationStateProvider { get; set; } = null!;

    /// <summary>
    /// Used only for the login redirect: it reads the current URI and forces a full page load.
    /// </summary>
    [Inject] 
    NavigationManager NavigationManager { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // These providers sit outside the authorization view, so theme, dialogs, snackbars and
        // popovers are present whichever authorization fragment is shown.
        __builder.OpenComponent(0, typeof(MudBlazor.MudThemeProvider));
        __builder.AddComponentParameter(1, "Theme", _businessBuilderMudTheme);
        __builder.CloseComponent();
        __builder.AddMarkupContent(2, "\n");
        __builder.OpenComponent(3, typeof(MudBlazor.MudDialogProvider));
        __builder.CloseComponent();
        __builder.AddMarkupContent(4, "\n");
        __builder.OpenComponent(5, typeof(MudBlazor.MudSnackbarProvider));
        __builder.AddComponentParameter(6, "Class", "snackbar-container");
        __builder.CloseComponent();
        __builder.OpenComponent(110, typeof(MudBlazor.MudPopoverProvider));
        __builder.CloseComponent();
        __builder.AddMarkupContent(7, "\n\n");
        // Everything below, including the authorization view and the privacy window, renders as
        // the Telerik root's ChildContent.
        __builder.OpenComponent(8, typeof(Telerik.Blazor.Components.TelerikRootComponent));
        __builder.AddAttribute(9, "ChildContent", (RenderFragment)((__builder2) =>
                {
                    // Given three fragments, Authorized, Authorizing and NotAuthorized; which one
                    // renders is decided by that component.
                    __builder2.OpenComponent(10, typeof(global::BIUsers.Authorization.Blazor.BIAuthorizeView));
                    // The Authorized fragment ignores its AuthenticationState argument; the
                    // components inside it look up what they need themselves.
                    __builder2.AddAttribute(11, "Authorized",
                        (RenderFragment<AuthenticationState>)((context) =>
                            (__builder3) =>
                            {
                                __builder3.OpenComponent(12, typeof(VELREVEL.WealthAdvisor.Client.Shared.Authentication.SessionTimeoutTrigger));
                                __builder3.CloseComponent();
                                __builder3.AddMarkupContent(13, "\n            ");
                                // Rendered only inside the Authorized fragment, so the helper's
                                // initialization runs only for users who have passed
                                // authorization.
                                __builder3.OpenComponent(14, typeof(VELREVEL.WealthAdvisor.Client.Shared.Layout.Components.GoogleAnalyticsHelper));
                                __builder3.CloseComponent();
                                __builder3.AddMarkupContent(15, "\n\n            ");
                                // Each toast level maps to the matching alert-* class.
                                // RemoveToastsOnNavigation clears toasts still showing when the
                                // route changes.
                                __builder3.OpenComponent(16, typeof(Blazored.Toast.BlazoredToasts));
                                __builder3.AddComponentParameter(17, "Position", Blazored.Toast.Configuration.ToastPosition.TopRight);
                                __builder3.AddComponentParameter(18, "Timeout", 5);
                                __builder3.AddComponentParameter(19, "IconType", Blazored.Toast.Configuration.IconType.FontAwesome);
                                __builder3.AddComponentParameter(20, "SuccessClass", "alert-success");
                                __builder3.AddComponentParameter(21, "WarningClass", "alert-warning");
                                __builder3.AddComponentParameter(22, "ErrorClass", "alert-danger");
                                __builder3.AddComponentParameter(23, "InfoClass", "alert-info");
                                __builder3.AddComponentParameter(24, "RemoveToastsOnNavigation", true);
                                __builder3.AddComponentParameter(25, "ShowProgressBar", true);
                                __builder3.CloseComponent();
                                __builder3.AddMarkupContent(26, "\n\n            ");
                                // Modal, so it blocks the page until its Close action hides it;
                                // the close flows back through VisibleChanged.
                                __builder3.OpenComponent(27, typeof(Telerik.Blazor.Components.TelerikWindow));
                                __builder3.AddComponentParameter(28, "Width", "600px");
                                __builder3.AddComponentParameter(29, "Height", "200px");
                                __builder3.AddComponentParameter(30, "Centered", true);
                                __builder3.AddComponentParameter(31, "Modal", true);
                                __builder3.AddComponentParameter(32, "Visible", _policyPrivacyVisible);
                                // Writes the window's new visibility back into the field. Without
                                // it, Visible would still be true on the next render and the
                                // window would reopen.
                                __builder3.AddComponentParameter(33, "VisibleChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _policyPrivacyVisible = __value, _policyPrivacyVisible));
                                __builder3.AddAttribute(34, "WindowTitle", ((RenderFragment)((__builder4) =>
                                {
                                    __builder4.AddMarkupContent(35, "<b>Personal Privacy Disclosure</b>");
                                })));
                                __builder3.AddAttribute(36, "WindowActions", ((RenderFragment)((__builder4) =>
                                {
                                    __builder4.OpenComponent(37, typeof(Telerik.Blazor.Components.WindowAction));
                                    __builder4.AddComponentParameter(38, "Name", "Close");
                                    __builder4.CloseComponent();
                                })));
                                __builder3.AddAttribute(39, "WindowContent", ((RenderFragment)((__builder4) =>
                                {
                                    __builder4.AddMarkupContent(40, "<p>This site contains personal and private client information. Confidential information protection is required and the use of this information may be restricted by state and federal privacy laws.</p>");
                                })));
                                __builder3.CloseComponent();
                                __builder3.AddMarkupContent(41, "\n\n            ");
                                // MudLayout arranges the app bar, drawer and main content, and the
                                // footer follows them inside the same layout.
                                __builder3.OpenComponent(42, typeof(MudBlazor.MudLayout));
                                __builder3.AddComponentParameter(43, "Class", "main");
                                __builder3.AddAttribute(44, "ChildContent", (RenderFragment)((__builder4) =>
                                {
                                    __builder4.OpenComponent(45, typeof(MudBlazor.MudAppBar));
                                    __builder4.AddComponentParameter(46, "Color", Color.Primary);
                                    __builder4.AddComponentParameter(47, "Elevation", 1);
                                    __builder4.AddAttribute(48, "ChildContent", (RenderFragment)((__builder5) =>
                                    {
                                        __builder5.OpenComponent(49, typeof(MudBlazor.MudIconButton));
                                        __builder5.AddComponentParameter(50, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 18h18v-2H3v2zm0-5h18v-2H3v2zm0-7v2h18V6H3z\"/>");
                                        __builder5.AddComponentParameter(51, "Color", Color.Inherit);
                                        __builder5.AddComponentParameter(52, "Edge", Edge.Start);
                                        // Creating the callback with this as receiver makes the
                                        // layout re-render after the toggle, which passes the new
                                        // state to the drawer.
                                        __builder5.AddComponentParameter(53, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (_) =>
                                        {
                                            DrawerToggle();
                                        }));
                                        __builder5.CloseComponent();
                                        __builder5.AddMarkupContent(54, "\n                    ");
                                        __builder5.OpenComponent(55, typeof(MudBlazor.MudSpacer));
                                        __builder5.CloseComponent();
                                        __builder5.AddMarkupContent(56, "\n                    ");
                                        __builder5.OpenComponent(57, typeof(VELREVEL.WealthAdvisor.Client.Shared.Navigation.RequestServicesMenu));
                                        __builder5.CloseComponent();
                                        __builder5.AddMarkupContent(58, "\n                    ");
                                        __builder5.OpenComponent(59, typeof(VELREVEL.WealthAdvisor.Client.Shared.Navigation.HelpMenu));
                                        __builder5.CloseComponent();
                                        __builder5.AddMarkupContent(60, "\n                    ");
                                        __builder5.OpenComponent(61, typeof(VELREVEL.WealthAdvisor.Client.Shared.Authentication.LogoutDisplay));
                                        __builder5.CloseComponent();
                                    }));
                                    __builder4.CloseComponent();
                                    __builder4.AddMarkupContent(62, "\n                ");
                                    __builder4.OpenComponent(63, typeof(MudBlazor.MudDrawer));
                                    // Read on every render, so a breakpoint change takes effect on
                                    // the StateHasChanged queued by the viewport callback.
                                    __builder4.AddComponentParameter(64, "ClipMode", _clipMode);
                                    __builder4.AddComponentParameter(65, "Width", "300px");
                                    __builder4.AddComponentParameter(66, "Variant", MudBlazor.DrawerVariant.Responsive);
                                    __builder4.AddComponentParameter(67, "Open", _drawerOpen);
                                    // With the Responsive variant the drawer can change its own
                                    // open state, so this callback writes that change back into
                                    // _drawerOpen. Without it, the next render would force the old
                                    // value back.
                                    __builder4.AddComponentParameter(68, "OpenChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _drawerOpen = __value, _drawerOpen));
                                    __builder4.AddAttribute(69, "ChildContent", (RenderFragment)((__builder5) =>
                                    {
                                        // Stacks the logo, a divider and the market countdown with
                                        // no spacing above the navigation menu.
                                        __builder5.OpenComponent(70, typeof(MudBlazor.MudStack));
                                        __builder5.AddComponentParameter(71, "Spacing", 0);
                                        __builder5.AddAttribute(72, "ChildContent", (RenderFragment)((__builder6) =>
                                        {
                                            __builder6.OpenComponent(73, typeof(MudBlazor.MudDrawerHeader));
                                            __builder6.AddAttribute(74, "ChildContent", (RenderFragment)((__builder7) =>
                                            {
                                                __builder7.OpenComponent(75, typeof(MudBlazor.MudImage));
                                                __builder7.AddComponentParameter(76, "Src", "https://cdn.example/sites/northwind/images/Northwind_Logo_Horizontal.svg");
                                                __builder7.AddComponentParameter(77, "Alt", "Northwind Partners Logo");
                                                __builder7.AddComponentParameter(78, "Fluid", true);
                                                __builder7.CloseComponent();
                                            }));
                                            __builder6.CloseComponent();
                                            __builder6.AddMarkupContent(79, "\n                        ");
                                            __builder6.OpenComponent(80, typeof(MudBlazor.MudDivider));
                                            __builder6.CloseComponent();
                                            __builder6.AddMarkupContent(81, "\n                        ");
                                            __builder6.OpenComponent(82, typeof(VELREVEL.WealthAdvisor.Client.Components.MarketCountdownComponent));
                                            __builder6.CloseComponent();
                                        }));
                                        __builder5.CloseComponent();
                                        __builder5.AddMarkupContent(83, "\n                    ");
                                        __builder5.OpenComponent(84, typeof(VELREVEL.WealthAdvisor.Client.Shared.Navigation.NavMenu));
                                        __builder5.CloseComponent();
                                    }));
                                    __builder4.CloseComponent();
                                    __builder4.AddMarkupContent(85, "\n\n                ");
                                    __builder4.OpenComponent(86, typeof(MudBlazor.MudMainContent));
                                    __builder4.AddAttribute(87, "ChildContent", (RenderFragment)((__builder5) =>
                                    {
                                        __builder5.OpenElement(88, "div");
                                        __builder5.AddAttribute(89, "class", "content px-3 py-3 bifscontainer");
                                        // Body is the routed page content handed to the layout; it
                                        // appears only inside the Authorized fragment.
                                        __builder5.AddContent(90, Body);
                                        __builder5.CloseElement();
                                    }));
                                    __builder4.CloseComponent();
                                    __builder4.AddMarkupContent(91, "\n\n                ");
                                    __builder4.OpenElement(92, "footer");
                                    __builder4.AddAttribute(93, "id", "sticky-footer");
                                    // The base color is always present, and the drawer-dependent
                                    // margin from FooterLeftMargin is appended after its
                                    // semicolon.
                                    __builder4.AddAttribute(94, "style", "background-color: #051d43;" + FooterLeftMargin);
                                    __builder4.OpenElement(95, "div");
                                    __builder4.AddAttribute(96, "class", "container text-center");
                                    __builder4.AddMarkupContent(97, "<small><b>For Financial Professional Use Only - Not For Use With The General Public. </b></small>\n                        ");
                                    __builder4.OpenElement(98, "small");
                                    __builder4.OpenElement(99, "b");
                                    __builder4.AddAttribute(100, "style", "cursor: pointer; text-decoration: underline;");
                                    // An onclick on a plain b element. The EventCallback
                                    // re-renders the layout after ShowPrivacyPolicy, so the window
                                    // appears.
                                    __builder4.AddAttribute(101, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowPrivacyPolicy));
                                    __builder4.AddContent(102, "Important Information Regarding This Site.");
                                    __builder4.CloseElement();
                                    __builder4.CloseElement();
                                    __builder4.CloseElement();
                                    __builder4.CloseElement();
                                }));
                                __builder3.CloseComponent();
                            }
                        )
                    );
                    __builder2.AddAttribute(103, "Authorizing", (RenderFragment)((__builder3) =>
                    {
                        // Shown while authorization is still being determined.
                        __builder3.OpenComponent(104, typeof(LoadingScreen));
                        __builder3.CloseComponent();
                    }));
                    __builder2.AddAttribute(105, "NotAuthorized",
                        (RenderFragment<AuthenticationState>)((context) =>
                            (__builder3) =>
                            {
                                // A missing or unauthenticated user is sent to login. An
                                // authenticated user who still lands here lacks the needed
                                // authorization and sees a message instead.
                                if(_user?.Identity is null || !_user.Identity.IsAuthenticated)
                                {
                                    if (!_loginRequested)
                                    {
                                        // The flag is set before navigating so that a render
                                        // before the page unloads does not start a second
                                        // navigation; in that case the fragment renders nothing.
                                        _loginRequested = true;
                                        // forceLoad true makes the browser do a full request to
                                        // /bff/login. The return value keeps the path and query of
                                        // the current URI and drops scheme, host and fragment. For
                                        // example, a current page at /clients/5?tab=2 is escaped
                                        // to returnUrl=%2Fclients%2F5%3Ftab%3D2.
                                        NavigationManager.NavigateTo($"/bff/login?returnUrl={Uri.EscapeDataString(new Uri(NavigationManager.Uri).PathAndQuery)}", true);
                                    }
                                }
                                else
                                {
                                    __builder3.AddMarkupContent(106, "<p>\n                        You are not authorized to access this resource\n                    </p>");
                                }
                            }
                        )
                    );
                    __builder2.CloseComponent();
                })
        );
        __builder.CloseComponent();
        __builder.AddMarkupContent(107, "\n\n");
        // The framework's error banner: the Blazor script shows the element with id
        // blazor-error-ui on an unhandled error. It sits outside the authorization view, so it is
        // present in every state.
        __builder.AddMarkupContent(108, "<div id=\"blazor-error-ui\">\n    An unhandled error has occurred.\n    <a href class=\"reload\">Reload</a>\n    <a class=\"dismiss\">🗙</a></div>\n\n\n\n");
        // Styles the snackbar-container class given to the snackbar provider: a bold container
        // 600px wide whose snackbars fill its full width with no max-width cap.
        __builder.AddMarkupContent(109, "<style>\n    .snackbar-container {\n        width: 600px;\n        font-size:  16px;\n        font-weight: 700;\n    }\n    \n    .snackbar-container .mud-snackbar {\n        width:  100%;\n        max-width: unset;\n    }\n</style>");
    }
}
