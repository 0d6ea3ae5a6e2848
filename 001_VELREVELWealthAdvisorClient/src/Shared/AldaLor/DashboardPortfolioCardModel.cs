/*
 * Immutable data for one dashboard portfolio card, with optional image classes and description.
 */
namespace VELREVEL.WealthAdvisor.Client.Shared.AldaLor;

public record DashboardPortfolioCardModel(
    string PortfolioName,
    string Image,
    string Url,
    string? ImageClasses = default,
    string? Description = default);
