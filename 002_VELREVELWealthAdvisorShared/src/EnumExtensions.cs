/*
 * Returns an enum value's Display attribute Name by reflecting on its field, and falls back to
 * ToString() when there is no such attribute or field.
 */
using System.Reflection;

namespace VELREVEL.WealthAdvisor.Shared;

public static class EnumExtensions
{
    public static string GetDisplayName<T>(this T value) where T : struct, IConvertible =>
        value.GetType().GetField(value.ToString())?.GetCustomAttribute<System.ComponentModel.DataAnnotations.DisplayAttribute>()?.Name 
            ?? value.ToString();    
}
