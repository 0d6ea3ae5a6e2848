/*
 * Translates wholesaler role names between their display form and their enum-style identifier, for
 * the three roles whose two forms differ.
 */
namespace VELREVEL.WealthAdvisor.Shared.Enums;

public static class WholesalerRoleStringTranslate
{
    public static string ConvertDisplayNameToEnumName(string displayName)
    {
        // Matching is exact and case-sensitive. Any other input, including a name already in the
        // target form, is returned unchanged.
        return displayName switch
        {
            "Sub-Shop Principal" => "SubShopPrincipal",
            "Office Admin" => "OfficeAdmin",
            "Agent Associate" => "AgentAssociate",
            _ => displayName
        };
    }

    public static string ConvertEnumNameToDisplayName(string enumName)
    {
        return enumName switch
        {
            "SubShopPrincipal" => "Sub-Shop Principal",
            "OfficeAdmin" => "Office Admin",
            "AgentAssociate" => "Agent Associate",
            _ => enumName
        };
    }
}
