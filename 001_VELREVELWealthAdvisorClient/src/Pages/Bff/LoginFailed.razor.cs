/*
 * Renders the route shown after a failed login as a full-screen loading screen with its dots
 * hidden and the text "Login failed"; anonymous access and the empty layout let it show without a
 * signed-in session.
 */
using VELREVEL.WealthAdvisor.Client.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;

namespace VELREVEL.WealthAdvisor.Client.Pages.Bff;

[AllowAnonymous]
[Layout(typeof(Shared.Layout.EmptyLayout))]
[Route("/bff/loginfailed")]
public class LoginFailed : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<LoadingScreen>(0);
        builder.AddComponentParameter(1, "HideLoadingDots", true);
        builder.AddComponentParameter(2, "Message", "Login failed");
        builder.CloseComponent();
    }
}
