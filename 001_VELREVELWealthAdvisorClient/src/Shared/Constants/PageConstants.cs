/*
 * Collects route paths as constants, some of them route templates with parameters.
 */
namespace VELREVEL.WealthAdvisor.Client.Shared.Constants;

public static class PageConstants
{
    public const string SupportCenter = "/information/support-center";
    public const string GarvolinWorkflow = "/bifsworkflow";
    public const string AlertDetails = "/alertdetails";
    /// <summary>
    /// The doubled braces in the interpolated constant emit literal braces, so the value is
    /// "/alertdetails/{company}", a route template with a company parameter.
    /// </summary>
    public const string AlertDetailsCompany = $"{AlertDetails}/{{company}}";
    /// <summary>
    /// The trailing question mark makes context an optional route parameter, so "/zenvevelsso"
    /// alone also matches.
    /// </summary>
    public const string ZenvevelSsoContext = "/zenvevelsso/{context?}";
    public const string PershingSso = "/pershingsso";
    public const string RedOakSsoContext = "/redoaksso/{context?}";
    public const string DocupaceSsoContextId = "/docupacesso/{context?}/{id?}";
    public const string SchwabSsoContext = "/schwabsso/{context?}";
    public const string QuestSso = "/questsso";
    public const string RilaVul = "/rila-vul";
    public const string DevToken = "/dev/token";
    public const string SchwabAuthorizationCallback = "/schwab/authorization/callback";
    public const string SchwabEnrollment = "/schwab/authorization/enrollment";
}
