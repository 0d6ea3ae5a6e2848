/*
 * Renders the support center page behind an AuthorizeView: signed-in users see a heading, a
 * responsive grid of guide cards and a tech-support note, while everyone else sees a login prompt.
 * OnInitializedAsync fills _supportDocuments from the current user's roles, and BuildRenderTree
 * reads that list each time it renders, so the list is the only state the two share. A user whose
 * roles contain the wholesaler user manager role gets two cards, the management guide first and
 * the bookmark guide second, and any other user gets only the bookmark guide. Each card opens its
 * document in a new tab through a NavLink that wraps a thumbnail and a title.
 */
namespace VELREVEL.WealthAdvisor.Client.Pages.Information;

using System.Collections.Generic;
using System.Threading.Tasks;

using VELREVEL.WealthAdvisor.Client.Shared.User;
using VELREVEL.WealthAdvisor.Shared;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;

[Route("/information/support-center")]
public class SupportCenter : ComponentBase
{
    #region Fields

    /// <summary>
    /// Filled during initialization and read on every render. It starts empty, so a render that
    /// happens while the user lookup is still being awaited shows no cards.
    /// </summary>
    private readonly List<CardDocument> _supportDocuments = new();

    /// <summary>
    /// Role name checked against the current user's roles; only users holding it see the user
    /// management guide.
    /// </summary>
    private const string WholesalerUserManager = "WholesalerUserManager";

    private const string UserManagementGuide = "User Management Guide";

    private const string UserManagementGuideThumbnail =
        "https://storage.example/support/Guides/BusinessBuilder_UserManagementGuide.png";

    private const string UserManagementGuideUrl =
        "https://storage.example/support/Guides/BusinessBuilder_UserManagementGuide.pdf";

    private const string BusinessBuilderMobileBookmarkGuide = "Business Builder Mobile Bookmark Guide";

    private const string BusinessBuilderMobileBookmarkGuideThumbnail =
        "https://storage.example/support/Guides/BusinessBuilder_BookmarkOnPhoneGuide.png";

    private const string BusinessBuilderMobileBookmarkGuideUrl =
        "https://storage.example/support/Guides/BusinessBuilder_BookmarkOnPhoneGuide.pdf";

    #endregion

    #region Properties

    [Inject]
    private IUserProvider UserProvider { get; set; }

    #endregion

    #region Methods

    /// <summary>
    /// The lambdas ignore the authentication state and pass the private render methods as the
    /// Authorized and NotAuthorized content. Blazor diffs the render tree by these sequence
    /// numbers, so each source call keeps its own fixed number.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AuthorizeView>(0);
        builder.AddAttribute(1, "Authorized", (RenderFragment<AuthenticationState>)(_ => RenderSupportCenter));
        builder.AddAttribute(27, "NotAuthorized", (RenderFragment<AuthenticationState>)(_ => RenderNotAuthorized));
        builder.CloseComponent();
    }

    private void RenderSupportCenter(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(2, "<div><h4><b>Support Center</b></h4>\n            <h6>Need Help? Get the Answers You Need Below</h6></div>\n        <hr style=\"height: 3px; border: none; border-radius: 3px;\">\n        ");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "row row-cols-2 row-cols-md-3 row-cols-lg-5");
        builder.AddAttribute(5, "style", "margin-bottom: 140px;");
        // Each card reuses the same sequence numbers inside RenderDocumentCard. Blazor allows this
        // in loops because the numbers mark a position in the source, not which item is being
        // rendered.
        foreach (var document in _supportDocuments)
        {
            RenderDocumentCard(builder, document);
        }
        builder.CloseElement();

        builder.AddMarkupContent(25, "\n        <hr style=\"height: 3px; border: none; border-radius: 3px;\">\n        ");
        builder.AddMarkupContent(26, "<div class=\"row\"><div class=\"col text-center\"><h4><b>Tech Support</b></h4>\n                <h6>Experiencing issues or have questions? We're here to help!</h6>\n                <h6>For assistance, please contact your sales team for support.</h6></div></div>");
    }

    private static void RenderDocumentCard(RenderTreeBuilder builder, CardDocument document)
    {
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "col mb-4");

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "card h-100 shadow-sm");

        builder.OpenComponent<NavLink>(10);
        builder.AddComponentParameter(11, "href", document.Url);
        builder.AddComponentParameter(12, "target", "_blank");
        // The card's image and body are passed as the NavLink's child content, so the whole
        // thumbnail and title act as the link.
        builder.AddAttribute(13, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(14, "img");
            content.AddAttribute(15, "class", "card-img-top");
            content.AddAttribute(16, "src", document.ThumbnailBlob);
            content.AddAttribute(17, "alt", document.DisplayName);
            content.CloseElement();

            content.AddMarkupContent(18, "\n                            ");

            content.OpenElement(19, "div");
            content.AddAttribute(20, "class", "card-body");
            content.OpenElement(21, "h6");
            content.AddAttribute(22, "class", "card-title");
            content.OpenElement(23, "b");
            content.AddContent(24, document.DisplayName);
            content.CloseElement();
            content.CloseElement();
            content.CloseElement();
        }));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    private static void RenderNotAuthorized(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(28, "<p>I'm sorry, I can't display anything until you log in</p>");
    }

    /// <summary>
    /// Adds the role-gated guide before the common one so it appears first. For example, roles
    /// containing WholesalerUserManager yield two cards, and an empty role set yields one.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        var user = await UserProvider.GetCurrentUser();
        if (user.Roles.Contains(WholesalerUserManager))
        {
            _supportDocuments.Add(new CardDocument
            {
                DisplayName = UserManagementGuide,
                ThumbnailBlob = UserManagementGuideThumbnail,
                Url = UserManagementGuideUrl
            });
        }

        _supportDocuments.Add(new CardDocument
        {
            DisplayName = BusinessBuilderMobileBookmarkGuide,
            ThumbnailBlob = BusinessBuilderMobileBookmarkGuideThumbnail,
            Url = BusinessBuilderMobileBookmarkGuideUrl
        });
    }
    #endregion
}
