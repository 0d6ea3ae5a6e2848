/*
 * Renders an information page at /rila-vul inside an authorization view that is given the
 * IncludeRILAVULTab permission, with contact text, mail links, partner logos and an Open New
 * Account button. On initialization it asks the user provider whether the user has an SSO username
 * for SingleSignOnProviders.Docupace and keeps the answer in a flag. A click on the button reads
 * that flag. When the flag is set, the click hands an empty div captured during rendering to the
 * SSO service to submit an OpenNewAccount form. Otherwise it does a full-page navigation to the
 * configured login URL, so the page must have rendered before the SSO branch has an element to
 * pass.
 */
using MudBlazor;
using Microsoft.AspNetCore.Components;
using VELREVEL.WealthAdvisor.Client.Services;
using VELREVEL.WealthAdvisor.Client.Shared.AldaLor;
using VELREVEL.WealthAdvisor.Client.Shared.User;

namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor;

using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using BIPermissions.Models;
using BIUsers.Authorization.Blazor;
using Microsoft.AspNetCore.Components.Authorization;

[Route("/rila-vul")]
public class RilaVul : ComponentBase
{
    /// <summary>
    /// Used only on the SSO branch of HandleOpenAccountClick; the null! initializers on these
    /// injected properties only quiet nullable warnings, since injection assigns them before
    /// OnInitializedAsync runs.
    /// </summary>
    [Inject]
    IGarvolinSsoService GarvolinSsoService { get; set; } = null!;
    /// <summary>
    /// Supplies LoginUrl, the fallback target when the user has no SSO username for the provider.
    /// </summary>
    [Inject]
    DocupaceConfig DocupaceConfig { get; set; } = null!;
    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;
    /// <summary>
    /// Queried once, in OnInitializedAsync, for the SSO-username check.
    /// </summary>
    [Inject]
    private IUserProvider UserProvider { get; set; } = null!;

    /// <summary>
    /// Starts false and is written once, after the awaited check returns. Until then a click takes
    /// the login-URL branch. It is never refreshed, so a username added while the page is open is
    /// seen only when a new component instance is created.
    /// </summary>
    private bool _isUserSsoAccountSetup = false;
    /// <summary>
    /// Set by the element-reference capture on the empty div at the end of the authorized content;
    /// until that div has rendered it holds the default value.
    /// </summary>
    private ElementReference _formElementReference;

    /// <summary>
    /// The integer first argument of each builder call is a sequence number that the renderer's
    /// diff uses to match frames between renders, so keep them constant and rising in source order
    /// when editing.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // All content is handed to the authorization view as two fragments plus the required
        // permission, and that view chooses which fragment to render.
        __builder.OpenComponent<BIAuthorizeView>(0);
        __builder.AddComponentParameter(1, "RequiredPermission", PermissionType.IncludeRILAVULTab);
        // The AuthenticationState passed in as context is not used by this fragment.
        __builder.AddAttribute(2, "Authorized", (RenderFragment<AuthenticationState>)(((AuthenticationState context) => (Microsoft.AspNetCore.Components.RenderFragment)delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2)
        {
            __builder2.OpenElement(3, "div");
            __builder2.AddAttribute(4, "class", "container-fluid rilavul");
            __builder2.AddAttribute(5, "b-n5sfvs3k7k");
            // AddMarkupContent inserts its string as raw HTML without encoding, so edited text in
            // these blocks must already be valid markup, with characters such as & escaped where
            // needed.
            __builder2.AddMarkupContent(6, "<h4 b-n5sfvs3k7k><strong b-n5sfvs3k7k>RILA/VUL Information</strong></h4>\n\n            ");
            __builder2.AddMarkupContent(7, "<p b-n5sfvs3k7k>\n                Harborview Advisory Group partners with CompEdge Financial to provide dedicated wholesale support for VUL Products from Lincoln Financial and Securian along with wholesale support for the Allianz IVA (RILA) product.\n            </p>\n\n            ");
            __builder2.AddMarkupContent(8, "<h5 b-n5sfvs3k7k>RILA – Allianz</h5>\n            ");
            __builder2.AddMarkupContent(9, "<p b-n5sfvs3k7k>\n                Allianz's Index Advantage Variable Annuity Offers:\n            </p>\n            ");
            __builder2.AddMarkupContent(10, "<ul b-n5sfvs3k7k><li b-n5sfvs3k7k>\n                    A combination of traditional variable annuity investment options, buffer options, floor options, and high participation\n                    rates - along with multiple Index Strategies to pick from\n                </li>\n                <li b-n5sfvs3k7k>Issue Age of 0-80</li>\n                <li b-n5sfvs3k7k>Industry-leading Income payout options – must select the income option at issue</li>\n                <li b-n5sfvs3k7k>Different death benefit options are available</li></ul>\n\n            ");
            __builder2.AddMarkupContent(11, "<h5 b-n5sfvs3k7k>VUL – Lincoln/Securian</h5>\n            ");
            __builder2.AddMarkupContent(12, "<p b-n5sfvs3k7k>\n                Each of these products offers:\n            </p>\n            ");
            __builder2.AddMarkupContent(13, "<ul b-n5sfvs3k7k><li b-n5sfvs3k7k>True Long-Term Care Insurance</li>\n                <li b-n5sfvs3k7k>Options to purchase additional insurance</li>\n                <li b-n5sfvs3k7k>Underwriting advantages</li></ul>\n\n            ");
            __builder2.AddMarkupContent(14, "<p b-n5sfvs3k7k><strong b-n5sfvs3k7k>Please contact CompEdge at 800.431.4245 (Option 1) to learn more about the Allianz IVA product.</strong></p>\n\n            ");
            // Built with open and close calls rather than one markup string because the paragraph
            // embeds a MudLink component; the markup at sequence 23 continues the same sentence
            // after the link.
            __builder2.OpenElement(15, "p");
            __builder2.AddAttribute(16, "b-n5sfvs3k7k");
            __builder2.AddMarkupContent(17, "\n                For Allianz New Business & In-Force Inquiries, please call the Allianz Fast Team at 800-950-7372 or Contact Allianz Internal Support,\n                Jordan Avery at ");
            // The Href and the visible ChildContent text are set separately, so changing an
            // address means changing both values.
            __builder2.OpenComponent<MudLink>(18);
            __builder2.AddComponentParameter(19, "Underline", Underline.Always);
            __builder2.AddComponentParameter(20, "Href", "mailto:jordan.avery@insurer.example");
            __builder2.AddAttribute(21, "ChildContent", (RenderFragment)(delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3)
            {
                __builder3.AddContent(22, "jordan.avery@insurer.example");
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(23, " or 555-010-0142.\n            ");
            __builder2.CloseElement();
            __builder2.AddMarkupContent(24, "\n            ");
            __builder2.AddMarkupContent(25, "<p b-n5sfvs3k7k>\n                For Licensing, Commissions, and DocuPace support for RILA and VUL contracts, please call Harborview Advisory Group at 800-555-0199.\n            </p>\n            ");
            __builder2.OpenElement(26, "p");
            __builder2.AddAttribute(27, "b-n5sfvs3k7k");
            __builder2.AddMarkupContent(28, "\n                For Sales Information, please contact ");
            // Same link pattern as above, used once for each address in this paragraph.
            __builder2.OpenComponent<MudLink>(29);
            __builder2.AddComponentParameter(30, "Underline", Underline.Always);
            __builder2.AddComponentParameter(31, "Href", "mailto:sales@compedgeusa.com");
            __builder2.AddAttribute(32, "ChildContent", (RenderFragment)(delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3)
            {
                __builder3.AddContent(33, "sales@compedgeusa.com");
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(34, ".\n                For Quotes, please contact ");
            __builder2.OpenComponent<MudLink>(35);
            __builder2.AddComponentParameter(36, "Underline", Underline.Always);
            __builder2.AddComponentParameter(37, "Href", "mailto:biquotes@compedgeusa.com");
            __builder2.AddAttribute(38, "ChildContent", (RenderFragment)(delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3)
            {
                __builder3.AddContent(39, "biquotes@compedgeusa.com");
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(40, ".\n            ");
            __builder2.CloseElement();
            __builder2.AddMarkupContent(41, "\n\n            ");
            __builder2.OpenElement(42, "div");
            __builder2.AddAttribute(43, "class", "d-flex justify-content-start button-container");
            __builder2.AddAttribute(44, "b-n5sfvs3k7k");
            // The subject is pre-filled through the mailto query string, with spaces written as
            // %20 to keep the URL valid.
            __builder2.AddMarkupContent(45, "<a href=\"mailto:sales@compedgeusa.com?subject=Sales%20Information%20from%20Lakeside%20Securities\" class=\"btn btn-lg btn-outline-primary mt-2 pt-2 m-2\" b-n5sfvs3k7k>\n                    Sales Information\n                </a>\n                ");
            __builder2.AddMarkupContent(46, "<a href=\"mailto:biquotes@compedgeusa.com?subject=RILA/VUL%20Quotes%20from%20Lakeside%20Securities\" class=\"btn btn-lg btn-outline-primary mt-2 pt-2 m-2\" b-n5sfvs3k7k>\n                    RILA/VUL Quotes\n                </a>\n                ");
            __builder2.OpenElement(47, "button");
            __builder2.AddAttribute(48, "class", "btn btn-lg btn-outline-primary mt-2 pt-2 m-2");
            // The callback is created with this component as receiver, so the component re-renders
            // after HandleOpenAccountClick completes.
            __builder2.AddAttribute(49, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, HandleOpenAccountClick));
            __builder2.AddAttribute(50, "b-n5sfvs3k7k");
            __builder2.AddMarkupContent(51, "\n                    Open New Account\n                ");
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(52, "\n\n            ");
            __builder2.AddMarkupContent(53, "<div b-n5sfvs3k7k><strong b-n5sfvs3k7k>Partner Information:</strong></div>\n\n            ");
            __builder2.AddMarkupContent(54, "<div class=\"partner-links\" b-n5sfvs3k7k><a href=\"https://compedgeusa.com/\" target=\"_blank\" b-n5sfvs3k7k><img src=\"https://assets.example/sites/portal/images/comp-edge-logo.png\" alt=\"CompEdge\" b-n5sfvs3k7k></a>\n                <a href=\"https://www.allianz.com/\" target=\"_blank\" b-n5sfvs3k7k><img src=\"https://assets.example/sites/portal/images/allianz-logo.png\" alt=\"Allianz\" b-n5sfvs3k7k></a>\n                <a href=\"https://www.lincolnfinancial.com/\" target=\"_blank\" b-n5sfvs3k7k><img src=\"https://assets.example/sites/portal/images/lincoln-financial-logo.png\" alt=\"Lincoln Financial\" b-n5sfvs3k7k></a>\n                <a href=\"https://www.securian.com/\" target=\"_blank\" b-n5sfvs3k7k><img src=\"https://assets.example/sites/portal/images/securian-logo.png\" alt=\"Securian\" b-n5sfvs3k7k></a></div>\n            ");
            // This empty div exists only to be captured into _formElementReference for the SSO
            // submission; removing it leaves that reference unset when the button is clicked.
            __builder2.OpenElement(55, "div");
            __builder2.AddAttribute(56, "b-n5sfvs3k7k");
            __builder2.AddElementReferenceCapture(57, __value => _formElementReference = __value);
            __builder2.CloseElement();
            __builder2.CloseElement();
        })));
        // This fragment renders only a message and no button, so HandleOpenAccountClick cannot be
        // reached while it is shown.
        __builder.AddAttribute(58, "NotAuthorized", (RenderFragment<AuthenticationState>)((context) => (Microsoft.AspNetCore.Components.RenderFragment)delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2)
        {
            __builder2.AddMarkupContent(59, "<p b-n5sfvs3k7k>I'm sorry, you are not authorized to view this page.</p>");
        }));
        __builder.CloseComponent();
    }

    /// <summary>
    /// Runs once per component instance. The first render can happen while this await is still
    /// pending, and the flag is still false then.
    /// </summary>
    protected override async System.Threading.Tasks.Task OnInitializedAsync()
    {
        _isUserSsoAccountSetup = await UserProvider.HasSsoUsername(SingleSignOnProviders.Docupace.Id);
    }

    /// <summary>
    /// Chooses the path from the cached flag instead of asking the user provider again on each
    /// click.
    /// </summary>
    private async Task HandleOpenAccountClick()
    {
        if (_isUserSsoAccountSetup)
        {
            // Passes the provider id, the captured div and the action name OpenNewAccount to the
            // SSO service, which decides what is placed in that element or submitted from it.
            await GarvolinSsoService.SubmitFormBasicAsync(SingleSignOnProviders.Docupace.Id, _formElementReference, "OpenNewAccount");
        }
        else
        {
            // A full page load, so a login URL on this site is served by the server, not the router.
            NavigationManager.NavigateTo(DocupaceConfig.LoginUrl, forceLoad: true);
        }
    }
}
