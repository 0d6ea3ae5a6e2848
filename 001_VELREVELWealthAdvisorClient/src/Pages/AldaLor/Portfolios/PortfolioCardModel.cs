/*
 * Immutable data for one portfolio card; every field may be null.
 */
namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Portfolios;

public record PortfolioCardModel(string? Title, string? Body, string? Image, string? LinkRoute);
