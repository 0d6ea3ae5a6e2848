using System.Reflection;
using System.Text.Json.Serialization;

namespace VELREVEL.WealthAdvisor.Shared.Extensions;

public static class ObjectExtensions
{
    /// <summary>
    /// The object's public properties keyed by their JSON wire names ([JsonPropertyName] where
    /// given, else the property name), values as they are, nulls included.
    /// </summary>
    public static Dictionary<string, object> ToDictionary(this object source) =>
        source.GetType()
            .GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && p.GetCustomAttribute<JsonIgnoreAttribute>() == null)
            .ToDictionary(
                p => p.GetCustomAttribute<JsonPropertyNameAttribute>()?.Name ?? p.Name,
                p => p.GetValue(source));
}
