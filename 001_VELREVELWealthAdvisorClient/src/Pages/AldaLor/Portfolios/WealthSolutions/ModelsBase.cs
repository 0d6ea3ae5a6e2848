/*
 * Shared base for the wealth solutions model pages. It holds the common copy text and titles, the
 * section route, the logo file name, and two feature flags that derived pages read. Its
 * initialization awaits both flags before running the inherited initialization. Derived overrides
 * that await it first therefore see the resolved values.
 */
using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Portfolios.WealthSolutions;

public abstract class ModelsBase : PortfolioComponentBase
{
    protected const string InvestmentPhilosophy = "Investment Philosophy";

    protected const string InvestmentPhilosophySubtext =
        "The Northvale Wealth Solutions models are built on five core principles that inspire key components of our investment process that delivers value over an economic cycle.";

    protected const string InvestmentPhilosophyBullet1 = "1) Markets are adaptive";
    protected const string InvestmentPhilosophyBullet2 = "2) Market inefficiencies exist";
    protected const string InvestmentPhilosophyBullet3 = "3) Behavioral biases are pervasive";
    protected const string InvestmentPhilosophyBullet4 = "4) Systemic and macro risks matter";
    protected const string InvestmentPhilosophyBullet5 = "5) Risk is non-normal and time-varying";

    protected const string MultiManagerApproach = "Multi-Manager Approach";

    protected const string MultiManagerApproachBody =
        "Every investment in the portfolio is carefully chosen by BNY Mellon for its contribution towards achieving each model’s investment objective. With an open architecture, the portfolios can identify the most relevant products from a universe of investment management firms, looking for attributes such as, high quality organizations, stable management teams, repeatable processes, adaptable portfolios, and consistent performance.";

    public const string WealthPortfoliosTitle = "Northvale Wealth Portfolios";
    public const string ModelsTitle = "Wealth Solutions Models";

    public const string ModelsDescription =
        "Wealth Solutions models are outcome focused models created by BNY Mellon that are crafted to meet targeted client outcomes.";

    public const string ModelsRoute = "/integrityportfolios/wealthsolutions";

    /// <summary>
    /// Starts as true, so any check made before OnInitializedAsync resolves the flag treats the SMA
    /// model as enabled. The derived pages test it only after awaiting this base.
    /// </summary>
    protected bool IsSmaModelEnabled = true;
    /// <summary>
    /// Follows the same pattern: it is true until the expanded-content flag is resolved during
    /// initialization.
    /// </summary>
    protected bool IsNewContentEnabled = true;

    public static class Images
    {
        public const string LogoHorizontal = "IntegrityWealth_Logo_Horizontal.svg";
    }

    protected override async Task OnInitializedAsync()
    {
        // The null-forgiving operator assumes the inherited feature flag service is already
        // injected. The two flags are awaited one after the other, not concurrently, so
        // initialization waits for both lookups in turn.
        IsSmaModelEnabled = await FeatureFlagService!.IsEnabledAsync("GARVOLIN-545-New-SMA-Wealth-Model");   //Parent component for all Wealth Models
        IsNewContentEnabled = await FeatureFlagService!.IsEnabledAsync("GARVOLIN-432-Expanded-Wealth-Models-Content");
        // The inherited initialization runs only after both flags have been set.
        await base.OnInitializedAsync();
    }
}
