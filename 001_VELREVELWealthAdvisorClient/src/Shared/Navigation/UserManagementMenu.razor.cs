/*
 * Renders a single InternalNavLinkMenuItem that links to users/user-management.
 */
using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Shared.Navigation;

public class UserManagementMenu : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<global::VELREVEL.WealthAdvisor.Client.Shared.Navigation.InternalNavLinkMenuItem>(0);
        __builder.AddComponentParameter(1, "LinkText", "User Management");
        __builder.AddComponentParameter(2, "LinkUrl", "users/user-management");
        __builder.AddComponentParameter(3, "Icon", "user-management-icon");
        // The classes come from NavMenuContentService.IconClassNames and are appended after
        // "nav-icon". Match is not passed here, so the link uses the default Prefix match.
        __builder.AddComponentParameter(4, "IconClassNames", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(NavMenuContentService.IconClassNames));
        __builder.CloseComponent();
    }
}
