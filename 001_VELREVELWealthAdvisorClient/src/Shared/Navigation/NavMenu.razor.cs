/*
 * The top-level side navigation. It is a MudNavMenu holding the section menus in a fixed order,
 * from communication updates and the dashboard down to CRM links, user management and
 * announcements. Each child component loads its own data and decides its own visibility. The only
 * gate applied here is the permission check around UserManagementMenu. NavMenu has no state or
 * lifecycle code of its own, so changing the menu means adding, removing or reordering the
 * components in this render tree.
 */
using VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices;
using BIPermissions.Models;
using BIUsers.Authorization.Blazor;
using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Shared.Navigation;

public class NavMenu : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The "iw-nav-menu" class is applied to the outer MudNavMenu, which wraps every entry.
        __builder.OpenComponent<global::MudBlazor.MudNavMenu>(0);
        __builder.AddComponentParameter(1, "Class", "iw-nav-menu");
        __builder.AddAttribute(2, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            // Rendered with no parameters, so the child component supplies all of its own content.
            __builder2.OpenComponent<global::VELREVEL.WealthAdvisor.Client.Shared.Navigation.CommunicationUpdatesMenu>(3);
            __builder2.CloseComponent();
            // These markup strings are only whitespace carried over from the template between
            // components.
            __builder2.AddMarkupContent(4, "\n\n    ");
            __builder2.OpenComponent<global::VELREVEL.WealthAdvisor.Client.Shared.Navigation.InternalNavLinkMenuItem>(5);
            // An empty LinkUrl resolves to the application's base URI, which makes this entry the
            // root link.
            __builder2.AddComponentParameter(6, "LinkUrl", "");
            __builder2.AddComponentParameter(7, "LinkText", "Dashboard");
            __builder2.AddComponentParameter(8, "Icon", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(IwNavIconName.Dashboard));
            // Match All is needed here: an empty-URL link with the default Prefix match would be
            // active on every page.
            __builder2.AddComponentParameter(9, "Match", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch?>(global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(10, "\n\n    ");
            // The sequence numbers continue in order across all children. A new entry needs its
            // own unique number in this sequence so that Blazor's diff can match up elements
            // between renders.
            __builder2.OpenComponent<global::VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices.PerformanceReportingMenu>(11);
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(12, "\n\n    ");
            __builder2.OpenComponent<global::VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices.InvestmentResearchMenu>(13);
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(14, "\n\n    ");
            __builder2.OpenComponent<global::VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices.ProposalsMenu>(15);
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(16, "\n\n    ");
            __builder2.OpenComponent<global::VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices.OpenAnAccountMenu>(17);
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(18, "\n\n    ");
            __builder2.OpenComponent<global::VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices.IntegrityAllianceMenu>(19);
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(20, "\n\n    ");
            __builder2.OpenComponent<global::VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices.IntegrityAssetManagementMenu>(21);
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(22, "\n\n    ");
            __builder2.OpenComponent<global::VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices.RilaVulMenu>(23);
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(24, "\n\n    ");
            __builder2.OpenComponent<global::VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices.CommissionsMenu>(25);
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(26, "\n\n    ");
            __builder2.OpenComponent<global::VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices.FinancialPlanningMenu>(27);
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(28, "\n\n    ");
            __builder2.OpenComponent<global::VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices.ComplianceBlottersMenu>(29);
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(30, "\n\n    ");
            __builder2.OpenComponent<global::VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices.AlertsMenu>(31);
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(32, "\n\n    ");
            __builder2.OpenComponent<global::VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices.DocumentsMenu>(33);
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(34, "\n\n    ");
            __builder2.OpenComponent<global::VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices.CrmLinksMenu>(35);
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(36, "\n\n    ");
            // BIAuthorizeView renders its child content only when the user holds the required
            // permission, so the user-management link is hidden from everyone else.
            __builder2.OpenComponent<global::BIUsers.Authorization.Blazor.BIAuthorizeView>(37);
            __builder2.AddComponentParameter(38, "RequiredPermission", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::BIPermissions.Models.PermissionType?>(global::BIPermissions.Models.PermissionType.WaUsermanagementManageUsers));
            // The AuthenticationState context passed into this fragment is not used inside it.
            __builder2.AddAttribute(39, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => (__builder3) => {
                __builder3.OpenComponent<global::VELREVEL.WealthAdvisor.Client.Shared.Navigation.UserManagementMenu>(40);
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(41, "\n    \n    ");
            // Referenced by its short name through the FinancialServices using directive. The
            // component checks its own feature flag and role, so it is placed here without any
            // gate.
            __builder2.OpenComponent<AnnouncementsMenu>(42);
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();


    }
}
