/*
 * Holds icon class names for navigation items; all of them except RilaVulInformation share the iw-
 * prefix.
 */
namespace VELREVEL.WealthAdvisor.Client.Shared.Navigation;

public static class IwNavIconName
{
    public const string Dashboard = "iw-dashboard-icon";
    public const string OpenAnAccount = "iw-open-an-account-icon";
    public const string Globe = "iw-globe-icon";
    public const string Commissions = "iw-commissions-icon";
    public const string Documents = "iw-documents-icon";
    public const string RilaVulInformation = "get-a-quote-icon";
}
