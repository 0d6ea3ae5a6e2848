/*
 * Serves as the app's root component. It cascades authentication state, routes to pages in this
 * assembly and renders matched pages through AuthorizeRouteView with MainLayout. Signed-out users
 * on protected pages are sent to the server login with a return URL, while signed-in users without
 * access see a message. Unmatched addresses show either a logging-out or a not-found text.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using System;

namespace VELREVEL.WealthAdvisor.Client
{
    public class Routes : ComponentBase
    {
        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private ILogger<Routes> Logger { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }

        /// <summary>
        /// Without this flag, every re-render of the NotAuthorized content would start another
        /// navigation. It only needs to hold per instance, because forceLoad reloads the whole
        /// page.
        /// </summary>
        private bool _loginRequested;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingAuthenticationState>(0);
            // Wrapping the router here is what lets AuthorizeRouteView and the NotAuthorized
            // content read the current user.
            builder.AddAttribute(1, "ChildContent", (RenderFragment)RenderRouter);
            builder.CloseComponent();
        }

        private void RenderRouter(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Router>(0);
            builder.AddComponentParameter(1, "AppAssembly", typeof(Program).Assembly);
            // The cast turns the curried lambda into the RenderFragment<RouteData> that Router
            // expects for Found.
            builder.AddAttribute(2, "Found", (RenderFragment<RouteData>)(routeData => found => RenderFound(found, routeData)));
            builder.AddAttribute(3, "NotFound", (RenderFragment)RenderNotFound);
            builder.CloseComponent();
        }

        private void RenderFound(RenderTreeBuilder builder, RouteData routeData)
        {
            // After each navigation, focus moves to the page's first h1.
            builder.OpenComponent<FocusOnNavigate>(0);
            builder.AddComponentParameter(1, "RouteData", routeData);
            builder.AddComponentParameter(2, "Selector", "h1");
            builder.CloseComponent();

            builder.OpenComponent<AuthorizeRouteView>(3);
            builder.AddComponentParameter(4, "RouteData", routeData);
            builder.AddComponentParameter(5, "DefaultLayout", typeof(Shared.Layout.MainLayout));
            builder.AddAttribute(6, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => notAuthorized => RenderNotAuthorized(notAuthorized, context)));
            builder.CloseComponent();
        }

        private void RenderNotAuthorized(RenderTreeBuilder builder, AuthenticationState context)
        {
            // A missing identity is treated the same as a signed-out user.
            if (context.User.Identity == null || context.User.Identity.IsAuthenticated == false)
            {
                if (!_loginRequested)
                {
                    _loginRequested = true;
                    var returnUrl = Uri.EscapeDataString(new Uri(NavigationManager.Uri).PathAndQuery);
                    // forceLoad makes the browser request /bff/login from the server instead of
                    // the client router. Nothing is rendered in this branch.
                    NavigationManager.NavigateTo($"/bff/login?returnUrl={returnUrl}", forceLoad: true);
                }
            }
            else
            {
                builder.AddMarkupContent(0, "<p>\n    You are not authorized to access this resource.\n</p>");
            }
        }

        private void RenderNotFound(RenderTreeBuilder builder)
        {
            builder.OpenComponent<LayoutView>(0);
            builder.AddComponentParameter(1, "Layout", typeof(Shared.Layout.MainLayout));
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
            {
                // Any URI containing "/bff/logout" that reaches the client router shows the
                // logging-out text instead of not-found.
                if (NavigationManager.Uri.Contains("/bff/logout"))
                {
                    content.AddMarkupContent(0, "<p>Logging out...</p>");
                }
                else
                {
                    // Both branches use distinct sequence numbers, so the renderer treats each
                    // message as different content.
                    content.AddMarkupContent(1, "<p>Sorry, there's nothing at this address.</p>");
                }
            }));
            builder.CloseComponent();
        }
    }
}
