/*
 * Shows an Announcements navigation link, pointing to /announcements, only when a feature flag is
 * enabled and the current user passes RolesService's super-admin role check. Both conditions start
 * false and are set in OnInitializedAsync, so the link appears only on a render after both lookups
 * have finished. The link is a MudStack row holding an icon and a text label.
 */
using VELREVEL.WealthAdvisor.Client.Services;
using VELREVEL.WealthAdvisor.Client.Shared.User;
using VELREVEL.WealthAdvisor.Shared;
using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices;
public class AnnouncementsMenu : ComponentBase
{
    [Inject]
    private IUserProvider UserProvider { get; set; } = default!;

    [Inject]
    private IRolesService RolesService { get; set; } = default!;

    [Inject]
    private IHttpFeatureFlagService FeatureFlagService { get; set; } = default!;

    /// <summary>
    /// Set from the feature flag "GARVOLIN-577-Announcements" during initialization.
    /// </summary>
    private bool _shouldShowAnnouncements = false;
    /// <summary>
    /// Set from the role lookup for the current user during initialization.
    /// </summary>
    private bool _isBbSuperAdmin = false;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // Both checks must be true. If either stays false, this component renders nothing at all.
        if (_shouldShowAnnouncements && _isBbSuperAdmin)
        {
            __builder.OpenComponent<global::MudBlazor.MudNavLink>(0);
            __builder.AddComponentParameter(1, "Href", "/announcements");
            __builder.AddAttribute(2, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::MudBlazor.MudStack>(3);
                __builder2.AddComponentParameter(4, "Row", true);
                __builder2.AddComponentParameter(5, "Justify", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Justify?>(global::MudBlazor.Justify.SpaceBetween));
                __builder2.AddComponentParameter(6, "AlignItems", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.AlignItems?>(global::MudBlazor.AlignItems.Center));
                __builder2.AddAttribute(7, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<global::MudBlazor.MudIcon>(8);
                    // MudIcon takes raw SVG path markup as its Icon string, so this literal is
                    // drawn as inline SVG.
                    __builder3.AddComponentParameter(9, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M20 2H4c-1.1 0-2 .9-2 2v18l4-4h14c1.1 0 2-.9 2-2V4c0-1.1-.9-2-2-2zm0 14H5.17L4 17.17V4h16v12zM11 5h2v6h-2zm0 8h2v2h-2z\"/>");
                    __builder3.AddComponentParameter(10, "Title", "Announcements");
                    __builder3.AddComponentParameter(11, "Class", "iw-icon");
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(12, "\n            ");
                    __builder3.OpenComponent<global::MudBlazor.MudText>(13);
                    __builder3.AddComponentParameter(14, "Class", "flex-grow-1 pl-0");
                    __builder3.AddComponentParameter(15, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body1));
                    __builder3.AddAttribute(16, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.AddContent(17, "Announcements");
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
        
    }

    protected override async Task OnInitializedAsync()
    {
        // The flag is checked first, but the user and role lookups below still run when the flag
        // is off.
        _shouldShowAnnouncements = await FeatureFlagService.IsEnabledAsync("GARVOLIN-577-Announcements");

        var userAccount = await UserProvider.GetCurrentUser();

        // The role service takes the user id as a string, so the id is converted with ToString().
        _isBbSuperAdmin = await RolesService.IsUserInBbSuperAdminRole(userAccount.UserId.ToString());
    }
}
