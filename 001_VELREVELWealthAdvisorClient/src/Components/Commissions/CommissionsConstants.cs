/*
 * Shared CSS for commission tiles: a 60px accent square that centres its icon, and a white border
 * style.
 */
namespace VELREVEL.WealthAdvisor.Client.Components.Commissions;

public static class CommissionsConstants
{
    public const string PaperIconStyle = "width: 60px; height: 60px; background-color: #051d43";
    public const string PaperIconClasses = "d-flex justify-center align-center";
    public const string IconStyle = "border: white 3px solid;";
}
