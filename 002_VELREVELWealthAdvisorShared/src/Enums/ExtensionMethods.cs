using System;

namespace VELREVEL.WealthAdvisor.Shared.Enums;

public static class ExtensionMethods
{
    /// <summary>
    /// Returns the first StringValue attribute's text, or the enum name if none; combined flag
    /// values fall back to ToString.
    /// </summary>
    public static string GetStringValue(this Enum value)
    {
        // Get the type
        var type = value.GetType();
              
        // Get fieldinfo for this type
        var fieldInfo = type.GetField(value.ToString());

        // Get the stringvalue attributes
        var attribs = fieldInfo?.GetCustomAttributes(
            typeof(System.StringValue), false) as System.StringValue[];

        // Return the first if there was a match.
        return attribs?.Length > 0 ? attribs[0].Value : value.ToString();
    }
}
