/*
 * Renders the current user's quick-access single sign-on tiles by building the render tree by hand
 * instead of from markup. A feature flag, read once at initialization, and an advisor-role check,
 * rerun whenever parameters change, pick one of three tile sets; the flag takes precedence over
 * the role. The flagged set passes image names and login URLs from QuickAccessConfig, while the
 * other two pass URLs read from IConfiguration sections and DocupaceConfig. Nothing renders while
 * UserAccount is null.
 */
using VELREVEL.WealthAdvisor.Client.Models;
using VELREVEL.WealthAdvisor.Client.Services;
using VELREVEL.WealthAdvisor.Shared;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;

namespace VELREVEL.WealthAdvisor.Client.Shared.AldaLor;

public class QuickAccess : ComponentBase
{
	private bool _hasIasAdvisorRole;
	private const string ImageConfig = "IntegrityImageUrl";
	private bool _isFidelityEnabled;
	private const string PershingProductCode = "BROKERSFIN";
	/// <summary>
	/// Markup text added after tiles so that adjacent inline tiles are separated by whitespace, as
	/// they would be in written markup.
	/// </summary>
	private const string Spacing = "\n        ";

	[Parameter] 
	public UserAccount UserAccount { get; set; }

	[Inject] 
	private IHttpFeatureFlagService FeatureFlagService { get; set; }

	[Inject] 
	private DocupaceConfig DocupaceConfig { get; set; }

	[Inject] 
	private QuickAccessConfig QuickAccessConfig { get; set; }

	[Inject] 
	private IRolesService RolesService { get; set; }

	[Inject] 
	private IConfiguration Configuration { get; set; }

	protected override async Task OnInitializedAsync()
	{
		// Evaluated only once per component instance, so a change to the flag takes effect only
		// when the component is created again.
		_isFidelityEnabled = await FeatureFlagService.IsEnabledAsync("GARVOLIN-371-Fidelity-Sso");
	}

	protected override async Task OnParametersSetAsync()
	{
		// When UserAccount is null the previous role result is kept, but BuildRenderTree renders
		// nothing in that case anyway.
		if (UserAccount != null)
		{
			_hasIasAdvisorRole = await RolesService.IsUserInIasAdvisorRoleAsync(UserAccount.UserId.ToString());
		}
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		if (UserAccount is null)
		{
			return;
		}

		// Checked before the role, so a user with the flag on sees the Fidelity set even if they
		// also hold the advisor role.
		if (_isFidelityEnabled)
		{
			BuildFidelityItems(builder);
		}
		else if (_hasIasAdvisorRole)
		{
			BuildIasAdvisorItems(builder);
		}
		else
		{
			BuildDefaultItems(builder);
		}
	}

	private void BuildFidelityItems(RenderTreeBuilder builder)
	{
		// Each set keeps its own sequence band (0–96, 100–196, 200–296), so the same provider has
		// different sequence numbers in different branches.
		AddItem(builder, 0, SingleSignOnProviders.Pershing, ByName(QuickAccessConfig.PershingImageName, QuickAccessConfig.PershingLoginUrl), productCode: PershingProductCode);
		AddItem(builder, 10, SingleSignOnProviders.Schwab, ByName(QuickAccessConfig.SchwabImageName), accountRequired: true);
		AddItem(builder, 20, SingleSignOnProviders.Fidelity, ByName(QuickAccessConfig.FidelityImageName, QuickAccessConfig.FidelityLoginUrl), accountRequired: true);
		AddItem(builder, 30, SingleSignOnProviders.BlackDiamond, ByName(QuickAccessConfig.BlackDiamondImageName, QuickAccessConfig.BlackDiamondLoginUrl));
		AddItem(builder, 40, SingleSignOnProviders.Wove, ByName(QuickAccessConfig.WoveImageName, QuickAccessConfig.WoveLoginUrl), accountRequired: true);
		AddItem(builder, 50, SingleSignOnProviders.Docupace, ByName(QuickAccessConfig.DocupaceImageName, QuickAccessConfig.DocupaceLoginUrl));
		AddItem(builder, 60, SingleSignOnProviders.Zenvevel, ByName(QuickAccessConfig.ZenvevelImageName, QuickAccessConfig.ZenvevelLoginUrl));
		AddItem(builder, 70, SingleSignOnProviders.RedOak, ByName(QuickAccessConfig.RedOakImageName, QuickAccessConfig.RedOakLoginUrl));
		AddItem(builder, 80, SingleSignOnProviders.QuestCe, ByName(QuickAccessConfig.QuestCeImageName, QuickAccessConfig.QuestCeLoginUrl));
		// The last entry is left unspaced so no trailing whitespace follows the final tile.
		AddLink(builder, 90, ByName(QuickAccessConfig.FinraImageName, QuickAccessConfig.FinraLoginUrl), spaced: false);
	}

	private void BuildIasAdvisorItems(RenderTreeBuilder builder)
	{
		// Reads the configuration key "BlackDiamondConfig:IntegrityImageUrl" for the image and
		// "BlackDiamondConfig:LoginUrl" for the login.
		AddItem(builder, 100, SingleSignOnProviders.BlackDiamond, ByUrl(ImageFor("BlackDiamondConfig"), LoginFor("BlackDiamondConfig")));
		AddItem(builder, 110, SingleSignOnProviders.Docupace, ByUrl(DocupaceConfig.IntegrityImageUrl, DocupaceConfig.LoginUrl));
		AddItem(builder, 120, SingleSignOnProviders.Wove, ByUrl(ImageFor("WOVE"), LoginFor("WOVE")), accountRequired: true);
		AddItem(builder, 130, SingleSignOnProviders.QuestCe, ByUrl(ImageFor("QuestCE"), LoginFor("QuestCE")));
		AddItem(builder, 140, SingleSignOnProviders.RedOak, ByUrl(ImageFor("RedOak"), LoginFor("RedOak")));
		AddItem(builder, 150, SingleSignOnProviders.Schwab, ByUrl(ImageFor("Schwab")), accountRequired: true);
		AddItem(builder, 160, SingleSignOnProviders.Zenvevel, ByUrl(ImageFor("ZenvevelConfig"), LoginFor("ZenvevelConfig")));
		AddItem(builder, 170, SingleSignOnProviders.Pershing, ByUrl(ImageFor("Pershing"), LoginFor("Pershing")), productCode: PershingProductCode);
		AddLink(builder, 180, ByUrl(ImageFor("FINRA"), LoginFor("FINRA")));
		AddLink(builder, 190, ByUrl(ImageFor("DstVision"), LoginFor("DstVision")), spaced: false);
	}

	private void BuildDefaultItems(RenderTreeBuilder builder)
	{
		AddItem(builder, 200, SingleSignOnProviders.Schwab, ByUrl(ImageFor("Schwab")), accountRequired: true);
		AddItem(builder, 210, SingleSignOnProviders.Pershing, ByUrl(ImageFor("Pershing"), LoginFor("Pershing")), productCode: PershingProductCode);
		AddItem(builder, 220, SingleSignOnProviders.BlackDiamond, ByUrl(ImageFor("BlackDiamondConfig"), LoginFor("BlackDiamondConfig")));
		AddItem(builder, 230, SingleSignOnProviders.Wove, ByUrl(ImageFor("WOVE"), LoginFor("WOVE")), accountRequired: true);
		AddItem(builder, 240, SingleSignOnProviders.Docupace, ByUrl(DocupaceConfig.IntegrityImageUrl, DocupaceConfig.LoginUrl));
		AddItem(builder, 250, SingleSignOnProviders.Zenvevel, ByUrl(ImageFor("ZenvevelConfig"), LoginFor("ZenvevelConfig")));
		AddItem(builder, 260, SingleSignOnProviders.RedOak, ByUrl(ImageFor("RedOak"), LoginFor("RedOak")));
		AddItem(builder, 270, SingleSignOnProviders.QuestCe, ByUrl(ImageFor("QuestCE"), LoginFor("QuestCE")));
		AddLink(builder, 280, ByUrl(ImageFor("FINRA"), LoginFor("FINRA")));
		AddLink(builder, 290, ByUrl(ImageFor("DstVision"), LoginFor("DstVision")), spaced: false);
	}

	/// <summary>
	/// Uses sequence through sequence+6, so callers step by 10 to keep ranges apart. For example,
	/// sequence 20 gives the component at 20, provider 21, attributes 22, user 23, AccountRequired
	/// 24, ProductCode 25 and spacing 26. Slots 24 and 25 stay reserved even when skipped, so each
	/// frame keeps a fixed sequence number for diffing.
	/// </summary>
	private void AddItem(RenderTreeBuilder builder, int sequence, SingleSignOnProvider provider, Dictionary<string, object> images, bool accountRequired = false, string productCode = null)
	{
		builder.OpenComponent<QuickAccessItem>(sequence);
		builder.AddComponentParameter(sequence + 1, "SingleSignOnProvider", provider);
		// Each dictionary entry becomes a parameter named by its key, such as ImageName, ImageUrl
		// or LoginUrl.
		builder.AddMultipleAttributes(sequence + 2, images);
		builder.AddComponentParameter(sequence + 3, "UserAccount", UserAccount);
		if (accountRequired)
		{
			builder.AddComponentParameter(sequence + 4, "AccountRequired", true);
		}
		if (productCode != null)
		{
			builder.AddComponentParameter(sequence + 5, "ProductCode", productCode);
		}
		builder.CloseComponent();
		// Added after CloseComponent, so the spacing is a sibling of the tile rather than its
		// child content.
		builder.AddMarkupContent(sequence + 6, Spacing);
	}

	/// <summary>
	/// Uses only sequence through sequence+2, and it passes no provider or user to the link
	/// component.
	/// </summary>
	private static void AddLink(RenderTreeBuilder builder, int sequence, Dictionary<string, object> images, bool spaced = true)
	{
		builder.OpenComponent<QuickAccessItemLink>(sequence);
		builder.AddMultipleAttributes(sequence + 1, images);
		builder.CloseComponent();
		if (spaced)
		{
			builder.AddMarkupContent(sequence + 2, Spacing);
		}
	}

	/// <summary>
	/// The one-argument overloads pass no LoginUrl, which is the form used for Schwab.
	/// </summary>
	private static Dictionary<string, object> ByName(string imageName) =>
		new() { ["ImageName"] = imageName };

	private static Dictionary<string, object> ByName(string imageName, string loginUrl) =>
		new() { ["ImageName"] = imageName, ["LoginUrl"] = loginUrl };

	private static Dictionary<string, object> ByUrl(string imageUrl) =>
		new() { ["ImageUrl"] = imageUrl };

	private static Dictionary<string, object> ByUrl(string imageUrl, string loginUrl) =>
		new() { ["ImageUrl"] = imageUrl, ["LoginUrl"] = loginUrl };

	/// <summary>
	/// The colon is the IConfiguration section separator, so "Schwab" reads
	/// "Schwab:IntegrityImageUrl"; a missing key yields null, which is passed on to the tile
	/// unchanged.
	/// </summary>
	private string ImageFor(string section) => Configuration[$"{section}:{ImageConfig}"];

	private string LoginFor(string section) => Configuration[$"{section}:LoginUrl"];
}
