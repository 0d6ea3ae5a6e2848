/*
 * Immutable name-and-link pair for one entry in a link card.
 */
namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Portfolios;

public record PortfolioLinkCardItemModel(string Name, string Link);
