/*
 * Portfolio page labels and the image asset base address, which ends in a slash so file names can
 * be appended.
 */
namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Portfolios;

public static class Constants
{
    public const string ProductSheets = "Product Sheets";
    public const string LearnMore = "Learn More";
    public const string ImageAssetBaseUrl = "https://assets.example/sites/northwind/images/";
}
