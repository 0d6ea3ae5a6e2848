/*
 * Checks the hosted portal from the outside. The server must return the client's host page for a
 * client route and serve the WebAssembly framework script. Signing in through the host must
 * surface the user's claims and roles in the client's authentication state, and requesting the
 * logout URL from those claims must sign the user out. A plain browser GET to the user endpoint
 * must be refused even when signed in.
 */
using System.Net;
using System.Security.Claims;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;

namespace VELREVEL.WealthAdvisor.Tests;

public class StartTests : PortalContext
{
    [Fact]
    public async Task The_server_hosts_the_client()
    {
        var client = Host.CreateBrowserClient();

        // A client route is requested as a page, so finding the app div shows the server answers
        // deep links with the client's host page.
        var index = await client.GetStringAsync("/users/user-management");
        var framework = await client.GetAsync("/_framework/blazor.webassembly.js");

        Assert.Contains("<div id=\"app\">", index);
        Assert.Equal(HttpStatusCode.OK, framework.StatusCode);
    }

    [Fact]
    public async Task Sign_in_gives_the_client_the_users_claims_and_sign_out_takes_them_away()
    {
        // Before any sign-in, the registered provider reports an anonymous user.
        var signedOut = await Services.GetRequiredService<AuthenticationStateProvider>().GetAuthenticationStateAsync();
        Assert.False(signedOut.User.Identity!.IsAuthenticated);

        await Host.SignInAsync(PortalHost.IasAdvisor);
        // A fresh provider is built because the registered one may still hold the anonymous state
        // read above.
        var user = (await new PortalContextProvider(this).Fresh().GetAuthenticationStateAsync()).User;

        Assert.True(user.Identity!.IsAuthenticated);
        Assert.Equal("Jordan", user.FindFirstValue("given_name"));
        Assert.True(user.IsInRole("IASAdvisor"));

        // The logout address is taken from the user's own claims, and requesting it ends the
        // session, so a newly built provider reads anonymous again.
        var logout = user.FindFirstValue("bff:logout_url");
        await Host.CreateBrowserClient().GetAsync(logout);
        var after = await new PortalContextProvider(this).Fresh().GetAuthenticationStateAsync();
        Assert.False(after.User.Identity!.IsAuthenticated);
    }

    [Fact]
    public async Task The_user_endpoint_refuses_a_request_without_the_csrf_header()
    {
        await Host.SignInAsync(PortalHost.Admin);

        // No extra headers are sent, so the 401 comes despite the admin being signed in.
        var response = await Host.CreateBrowserClient().GetAsync("/bff/user");

        Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
    }

    /// <summary>A new provider from the same services, so the answer is not the cached one.</summary>
    private sealed class PortalContextProvider(PortalContext context)
    {
        /// <summary>
        /// ActivatorUtilities fills the constructor's dependencies from the context's services, so
        /// each call yields an instance with no earlier state.
        /// </summary>
        public AuthenticationStateProvider Fresh() =>
            ActivatorUtilities.CreateInstance<VELREVEL.WealthAdvisor.Client.Auth.BffAuthenticationStateProvider>(context.Services);
    }
}
