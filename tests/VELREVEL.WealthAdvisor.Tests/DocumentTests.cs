/*
 * Checks the document library, the dashboard's market commentary, the portfolio pages and the
 * wealth-model pages, plus the pure tree rules of ZenvevelDocumentService. DocumentTests signs in
 * on the host, renders a page type inside a popover provider and authentication state, and
 * compares card titles with documents queried from the seeded tree in the store. JS interop calls
 * and fetches with the browser client check how documents open and download. DocumentTreeRuleTests
 * uses a small fixed tree with no host to check parsing, sorting and filtering of documents.
 */
using MudBlazor;
using Bunit;
using Bunit.Rendering;
using Bunit.TestDoubles;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using VELREVEL.WealthAdvisor.Client.Pages.AldaLor;
using VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Documents;
using VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Portfolios.SoldeNia;
using VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Portfolios.WealthSolutions;
using VELREVEL.WealthAdvisor.Client.Pages.Dashboard;
using VELREVEL.WealthAdvisor.Client.Services;
using VELREVEL.WealthAdvisor.Client.Services.Zenvevel;
using VELREVEL.WealthAdvisor.Client.Services.Zenvevel.Documents;
using VELREVEL.WealthAdvisor.Client.Shared.User;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Form;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;

namespace VELREVEL.WealthAdvisor.Tests;

public class DocumentTests : PortalContext, IAsyncLifetime
{
    /// <summary>
    /// The real authorization service is registered, so the pages' permission checks decide what
    /// each test user sees.
    /// </summary>
    public DocumentTests() => Services.AddTransient<IAuthorizationService, DefaultAuthorizationService>();

    /// <summary>
    /// xUnit's IAsyncLifetime expects a Task. It forwards to the context's ValueTask disposal.
    /// </summary>
    Task IAsyncLifetime.DisposeAsync() => DisposeAsync().AsTask();

    /// <summary>
    /// The live seeded tree held in the store. Changes made to it, such as the date shift below,
    /// are seen by the host.
    /// </summary>
    private List<FormTreeItemDto> Tree => Host.Store.State<List<FormTreeItemDto>>("documents");

    /// <summary>The seeded documents under a category (and subcategory), newest first.</summary>
    private IEnumerable<FormTreeItemDto> Seeded(string category, string subcategory = null) =>
        from c in Tree where c.ParentId == 1 && c.Text == category
        from s in Tree where s.ParentId == c.Id && (subcategory ?? s.Text) == s.Text
        from d in Tree where d.ParentId == s.Id
        orderby d.LastModified descending
        select d;

    /// <summary>
    /// Sorted by title, because the pages list cards alphabetically. The newest-first order of
    /// Seeded is not kept here.
    /// </summary>
    private string[] Titles(string category, string subcategory = null) => Seeded(category, subcategory).Select(d => d.Text).Order().ToArray();

    /// <summary>
    /// The popover provider comes first so that menus and popups on the page have a host. The page
    /// type is rendered inside CascadingAuthenticationState. The sequence numbers only need to be
    /// unique within the builder.
    /// </summary>
    private IRenderedComponent<ContainerFragment> RenderPage(Type page) =>
        Render(b =>
        {
            b.OpenComponent<MudPopoverProvider>(3);
            b.CloseComponent();
            b.OpenComponent<CascadingAuthenticationState>(0);
            b.AddComponentParameter(1, "ChildContent", (RenderFragment)(c => { c.OpenComponent(2, page); c.CloseComponent(); }));
            b.CloseComponent();
        });

    /// <summary>
    /// Reads the page's route template. GetCustomAttribute throws if the type has more than one
    /// RouteAttribute.
    /// </summary>
    private static string Route(Type page) => ((RouteAttribute)Attribute.GetCustomAttribute(page, typeof(RouteAttribute))!).Template;

    private static AngleSharp.Dom.IElement Leaf(IRenderedComponent<ContainerFragment> cut, string text) =>
        cut.FindAll(".k-treeview-leaf").Single(l => l.TextContent.EndsWith(text));

    private static string[] CardTitles(IRenderedComponent<ContainerFragment> cut) =>
        cut.FindAll(".card h6").Select(h => h.TextContent).Where(t => t != "Other Portfolios").ToArray();

    [Fact]
    public async Task The_category_tree_filters_the_documents_and_each_opens_or_downloads_as_a_pdf()
    {
        await Host.SignInAsync(PortalHost.Advisor);
        var cut = RenderPage(typeof(Documents));
        // At first every PDF in the seed is shown, so the number of cards equals the number of PDF
        // items.
        cut.WaitForAssertion(() => Assert.Equal(Tree.Count(i => i.Icon == "pdf"), cut.FindAll(".card").Count));

        Leaf(cut, "Market Commentary").Click();
        cut.WaitForAssertion(() => Assert.Equal(Titles("Market Commentary"), CardTitles(cut)));
        Leaf(cut, "Core Series").Click();
        cut.WaitForAssertion(() => Assert.Equal(Titles("Product Sheets", "Core Series"), CardTitles(cut)));

        var id = Tree.Single(d => d.Text == CardTitles(cut)[0]).ZenvevelId;
        // The first button views the document in a new window through "open". The second downloads
        // it. The two URLs differ only in the download query value.
        cut.FindAll(".card")[0].QuerySelectorAll("button")[0].Click();
        cut.FindAll(".card")[0].QuerySelectorAll("button")[1].Click();
        cut.WaitForAssertion(() => JSInterop.VerifyInvoke("DocumentFunctions.DownloadFile"));
        var view = JSInterop.VerifyInvoke("open").Arguments[0]!.ToString();
        var download = JSInterop.VerifyInvoke("DocumentFunctions.DownloadFile").Arguments;
        Assert.EndsWith($"/api/Zenvevel/retrievedocument/{id}?download=False", view);
        Assert.EndsWith($"/api/Zenvevel/retrievedocument/{id}?download=True", download[1]!.ToString());
        Assert.Equal("CoreSeriesConservativeFactSheet.pdf", download[2]);

        // The browser opens these itself, without the X-CSRF header the client's calls carry.
        var browser = Host.CreateBrowserClient();
        // With inline viewing there is no Content-Disposition. The download is sent as an
        // attachment that keeps the file name the page gave.
        var inline = await browser.GetAsync(view);
        var saved = (await browser.GetAsync(download[1]!.ToString())).Content.Headers.ContentDisposition!;
        Assert.StartsWith("%PDF-", await inline.Content.ReadAsStringAsync());
        Assert.Null(inline.Content.Headers.ContentDisposition);
        Assert.Equal(("attachment", "CoreSeriesConservativeFactSheet.pdf"), (saved.DispositionType, saved.FileName));
    }

    [Theory]
    [InlineData(PortalHost.IasAdvisor, true)]
    [InlineData(PortalHost.Admin, false)]
    public async Task The_dashboard_shows_this_years_market_commentary_to_users_with_a_zenvevel_account(string userId, bool shown)
    {
        lock (Host.Store.Sync)
        {
            // The seed is dated 2026: keep its documents this year and last year.
            Tree.Where(i => i.Icon == "pdf").ToList().ForEach(d => d.LastModified = d.LastModified!.Value.AddYears(DateTime.Now.Year - 2026));
        }

        await Host.SignInAsync(userId);
        var cut = RenderPage(typeof(DashboardPage));

        cut.WaitForAssertion(() => cut.Find("#stock-ticker-group"));
        // Only this year's commentary is expected. NotEmpty guards against a seed shift that
        // leaves none, which would let an empty page pass.
        var expected = Seeded("Market Commentary").Where(d => d.LastModified!.Value.Year == DateTime.Now.Year).Select(d => d.Text).ToArray();
        Assert.NotEmpty(expected);
        // A user without a Zenvevel account sees no commentary buttons at all.
        cut.WaitForAssertion(() => Assert.Equal(shown ? expected : [], cut.FindAll("#market-commentary-group button").Select(b => b.TextContent.Trim())));
    }

    [Theory]
    [InlineData(typeof(CoreSeriesPortfolio), "Core Series")]
    [InlineData(typeof(StrategicPlusPortfolio), "Strategic Plus")]
    [InlineData(typeof(TacticalPortfolio), "Tactical")]
    public async Task Each_soldenia_portfolio_has_a_card_on_the_overview_and_a_page_with_its_product_sheets(Type page, string name)
    {
        await Host.SignInAsync(PortalHost.Advisor);
        var overview = RenderPage(typeof(SoldeNiaPortfolios));
        // The overview card that links to the page's route has the portfolio's name as its
        // heading.
        Assert.Equal(name, overview.Find($"a[href='{Route(page)}']").ParentElement!.QuerySelector("h6")!.TextContent);

        var cut = RenderPage(page);

        cut.WaitForAssertion(() => Assert.Equal(Titles("Product Sheets", name), CardTitles(cut)));
    }

    /// <summary>The popup's menu tree is served by the service-request routes (api/Zenvevel/retrieveguidedsupportmenutree).</summary>
    [Theory]
    [InlineData(PortalHost.IasAdvisor, "Proposal Request", 35)]
    [InlineData(PortalHost.Advisor, "Service Request", 36)]
    public async Task The_portfolio_builder_lists_its_illustrations_and_opens_the_request_popup_on_its_leaf(string userId, string button, int typeId)
    {
        await Host.SignInAsync(userId);
        // The leaf is found by its group, type and parent ids. Each user sees a different type,
        // and so a different popup.
        var leaf = (await Services.GetRequiredService<IClientZenvevelService>().RetrieveGuidedSupportMenuTree())
            .First(i => (i.ZenvevelGroupId, i.ZenvevelTypeId, i.ParentId) == (8, typeId, 13));
        var cut = RenderPage(typeof(SoldeNiaPortfolioBuilder));
        cut.WaitForAssertion(() => Assert.Equal(Titles("Product Sheets", "Illustrations"), CardTitles(cut)));

        cut.FindAll("button").Single(b => b.TextContent == button).Click();

        // The popup must show that leaf's button caption.
        cut.WaitForAssertion(() => Assert.Equal(leaf.ButtonCaption, cut.Find(".zenvevelWorkflowPopup .clickable").TextContent));
    }

    /// <summary>The SSO token comes from api/SSO/docupacesso (the dashboard's SSO routes).</summary>
    [Theory]
    [InlineData(typeof(SoldeNiaPortfolioBuilder), PortalHost.IasAdvisor)]
    [InlineData(typeof(SoldeNiaPortfolioBuilder), PortalHost.Admin)]
    [InlineData(typeof(RilaVul), PortalHost.IasAdvisor)]
    [InlineData(typeof(RilaVul), PortalHost.Admin)]
    public async Task Open_new_account_posts_the_docupace_sso_form_or_else_goes_to_the_docupace_login(Type page, string userId)
    {
        await Host.SignInAsync(userId);
        // Whether the user has a Docupace SSO username decides which outcome is expected.
        var hasDocupace = await Services.GetRequiredService<IUserProvider>().HasSsoUsername(SingleSignOnProviders.Docupace.Id);
        var cut = RenderPage(page);
        cut.WaitForAssertion(() => Assert.Contains("Open New Account", cut.Markup));

        cut.FindAll("button").Single(b => b.TextContent.Trim() == "Open New Account").Click();

        var history = Services.GetRequiredService<BunitNavigationManager>().History;
        if (hasDocupace)
        {
            var token = await Services.GetRequiredService<IGarvolinSsoService>().GetSsoToken(SingleSignOnProviders.Docupace.Id);
            cut.WaitForAssertion(() => JSInterop.VerifyInvoke("SsoFunctions.SubmitFormBasic"));
            var posted = JSInterop.VerifyInvoke("SsoFunctions.SubmitFormBasic").Arguments;
            // With an account, the form is posted to the endpoint of the token the SSO service
            // returns, the fourth argument carries OpenNewAccount, and there is no navigation.
            Assert.Equal(token!.EndpointUrl, posted[1]);
            Assert.Contains("OpenNewAccount", posted[3]!.ToString());
            Assert.Empty(history);
        }
        else
        {
            // Without an account, there must be exactly one navigation, a full-page load to the
            // Docupace login.
            cut.WaitForAssertion(() => Assert.EndsWith("partner/Docupace/login", Assert.Single(history).Uri));
            Assert.True(history.Single().Options.ForceLoad);
        }
    }

    [Theory]
    [InlineData(typeof(FocusModel), "Focus", "Investment Philosophy", true)]
    [InlineData(typeof(TaxManagedModel), "Tax Managed", "Investment Philosophy", true)]
    [InlineData(typeof(FoundationModel), "Foundation", "Investment Philosophy", false)]
    [InlineData(typeof(SmaModel), "SMA Platform", "What is an SMA?", true)]
    public async Task Each_wealth_solutions_card_leads_to_its_model_page_with_the_longer_text_by_its_flag(Type page, string documents, string longerText, bool longer)
    {
        // The flag decides whether the model page includes its longer text. The last assertion
        // checks for that text with and without the flag.
        Host.SetFlag("GARVOLIN-432-Expanded-Wealth-Models-Content", longer);
        await Host.SignInAsync(PortalHost.Advisor);
        var overview = RenderPage(typeof(WealthSolutionsModels));
        var route = Route(page);
        // Four model buttons appear with the SMA flag's default. Exactly one of them leads to this
        // page.
        overview.WaitForAssertion(() => Assert.Equal(4, overview.FindAll("a.btn").Count));
        Assert.Single(overview.FindAll($"a[href='{route}']"));

        var cut = RenderPage(page);

        cut.WaitForAssertion(() => Assert.Equal(Titles("Product Sheets", documents), CardTitles(cut)));
        Assert.Equal(longer, cut.Markup.Contains(longerText));
        // The model page's own links point to the other models, never back to itself.
        Assert.DoesNotContain(route, cut.FindAll(".card li a").Select(a => a.GetAttribute("href")));
    }

    [Fact]
    public async Task Without_the_sma_flag_the_sma_card_and_links_are_gone()
    {
        Host.SetFlag("GARVOLIN-545-New-SMA-Wealth-Model", false);
        await Host.SignInAsync(PortalHost.Advisor);

        var overview = RenderPage(typeof(WealthSolutionsModels));
        var focus = RenderPage(typeof(FocusModel));

        overview.WaitForAssertion(() => Assert.Equal(3, overview.FindAll("a.btn").Count));
        // With SMA off, the overview has three buttons and the Focus page links only to the other
        // two models.
        focus.WaitForAssertion(() => Assert.Equal(["Tax Managed", "Foundation"], focus.FindAll(".card li a").Select(a => a.TextContent)));
    }

    [Theory]
    [InlineData(PortalHost.IasAdvisor, "RILA/VUL Information")]
    [InlineData(PortalHost.Advisor, "I'm sorry, you are not authorized to view this page.")]
    public async Task Rila_vul_is_shown_only_with_its_permission(string userId, string text)
    {
        await Host.SignInAsync(userId);

        var cut = RenderPage(typeof(RilaVul));

        // A user without the permission gets the not-authorized text instead of the page.
        cut.WaitForAssertion(() => Assert.Contains(text, cut.Markup));
    }
}

/// <summary>
/// Runs the static tree rules on a small fixed tree, without the host.
/// </summary>
public class DocumentTreeRuleTests
{
    /// <summary>Root 1; categories 2 and 5 each hold a "Weekly" subcategory; 9 is an empty category.</summary>
    private static readonly List<FormTreeItemDto> Items =
    [
        FormTreeItemDto.CreateItem(1, null, "All", true),
        FormTreeItemDto.CreateItem(2, 1, "Economic Commentary", true),
        FormTreeItemDto.CreateItem(3, 2, "Weekly", true),
        FormTreeItemDto.CreateItem(4, 3, "B Economy (Q4)", false) with { ZenvevelId = 40 },
        FormTreeItemDto.CreateItem(5, 1, "Market Commentary", true),
        FormTreeItemDto.CreateItem(6, 5, "Weekly", true),
        FormTreeItemDto.CreateItem(7, 6, "C Outlook", false) with { ZenvevelId = 70 },
        FormTreeItemDto.CreateItem(8, 6, "A Market Update", false) with { ZenvevelId = 80 },
        FormTreeItemDto.CreateItem(9, 1, "Empty", true),
    ];

    [Fact]
    public void Documents_are_the_leaves_under_subcategories_tagged_with_their_place_and_sorted_by_title()
    {
        // Documents are the leaves under subcategories, sorted by title across all categories.
        // Each file name is the title with spaces and punctuation removed plus ".pdf", so "B
        // Economy (Q4)" becomes "BEconomyQ4.pdf".
        var view = ZenvevelDocumentService.ParseDocuments(Items);

        Assert.Equal(
        [
            (80, "A Market Update", "Market Commentary", "Weekly", "AMarketUpdate.pdf"),
            (40, "B Economy (Q4)", "Economic Commentary", "Weekly", "BEconomyQ4.pdf"),
            (70, "C Outlook", "Market Commentary", "Weekly", "COutlook.pdf"),
        ], view.Documents.Select(d => (d.DocumentId, d.Title, d.Category, d.SubCategory, d.DocumentName)));
        // Categories are listed alphabetically, and the empty one is still included.
        Assert.Equal(["Economic Commentary", "Empty", "Market Commentary"], view.Categories.Select(c => c.Title));
        Assert.Equal(["Weekly"], view.Categories[2].SubCategories.Select(s => s.Title));
        Assert.Equal(["A Market Update", "C Outlook"], ZenvevelDocumentService.GetDocumentsByCategory(Items, "Market Commentary", "Weekly").Select(d => d.Title).Order());
        // An unknown subcategory gives no documents. The next line shows that the category name is
        // matched case-sensitively.
        Assert.Empty(ZenvevelDocumentService.GetDocumentsByCategory(Items, "Market Commentary", "Daily"));
        Assert.Empty(ZenvevelDocumentService.GetDocumentsByCategory(Items, "market commentary", "Weekly"));
    }

    [Theory]
    [InlineData(1, "A Market Update|B Economy (Q4)|C Outlook")]
    [InlineData(5, "A Market Update|C Outlook")]
    [InlineData(9, "")]
    [InlineData(6, "A Market Update|C Outlook")]
    [InlineData(7, "C Outlook")]
    public void Choosing_a_tree_node_filters_the_documents(int id, string titles)
    {
        // The root gives every document. A category or subcategory gives the documents under it.
        // The empty category gives none, and a leaf gives only itself.
        var criteria = ZenvevelDocumentService.GetFilterCriteria(Items.Single(i => i.Id == id), Items);

        var shown = ZenvevelDocumentService.FilterDocuments(criteria, ZenvevelDocumentService.ParseDocuments(Items).Documents);

        Assert.Equal(titles, string.Join("|", shown.Select(d => d.Title)));
    }
}
