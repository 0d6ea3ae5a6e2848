/*
 * Fixed branding and identity values for one wholesaler: accent colour, logo address, identifier
 * string and display name.
 */
namespace VELREVEL.WealthAdvisor.Client.Models;

public static class GarvolinClientConfiguration
{
    public const string AccentColor = "#051d43";
    public const string LogoUrl = "https://assets.example/sites/northwind/images/NorthwindPartners_Logo_Horizontal.svg";
    public const string WholesalerId = "AFE0FC4C-DC82-422B-8274-E4DF8B13D88F";
    public const string WholesalerName = "Northwind Partners";
}
