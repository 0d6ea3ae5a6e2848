// Stand-in for Telerik UI for Blazor: helpers shared by the components (field lookup by name,
// deferred rendering, the filter operator lists).
using System.Collections.Concurrent;
using System.Reflection;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.DataSource;

namespace Telerik.Blazor.Components
{
    // Finds a property by name, then by [JsonPropertyName], then ignoring case and underscores.
    internal static class Fields
    {
        static readonly ConcurrentDictionary<(Type, string), PropertyInfo?> Cache = new();

        public static PropertyInfo? Find(Type type, string? name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            return Cache.GetOrAdd((type, name), key =>
            {
                var props = key.Item1.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.GetIndexParameters().Length == 0).ToArray();
                static string Norm(string s) => s.Replace("_", "").ToLowerInvariant();
                return props.FirstOrDefault(p => p.Name == key.Item2)
                    ?? props.FirstOrDefault(p => p.GetCustomAttribute<JsonPropertyNameAttribute>()?.Name == key.Item2)
                    ?? props.FirstOrDefault(p => Norm(p.Name) == Norm(key.Item2));
            });
        }

        public static object? Get(object? item, string? name) =>
            item is null ? null : Find(item.GetType(), name)?.GetValue(item);

        public static T? Get<T>(object? item, string? name) => Get(item, name) is T t ? t : default;
    }

    // Renders its content after the components placed before it have taken their new parameters.
    internal sealed class DeferredContent : ComponentBase
    {
        [Parameter] public RenderFragment? Content { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, Content);
    }

    internal static class FilterOperators
    {
        static readonly (FilterOperator Op, string Text)[] Equality =
            [(FilterOperator.IsEqualTo, "Is equal to"), (FilterOperator.IsNotEqualTo, "Is not equal to")];
        static readonly (FilterOperator Op, string Text)[] Strings =
        [
            .. Equality, (FilterOperator.StartsWith, "Starts with"), (FilterOperator.EndsWith, "Ends with"),
            (FilterOperator.Contains, "Contains"), (FilterOperator.DoesNotContain, "Does not contain"),
            (FilterOperator.IsNull, "Is null"), (FilterOperator.IsNotNull, "Is not null"),
            (FilterOperator.IsEmpty, "Is empty"), (FilterOperator.IsNotEmpty, "Is not empty")
        ];
        static readonly (FilterOperator Op, string Text)[] Ordered =
        [
            .. Equality, (FilterOperator.IsGreaterThanOrEqualTo, "Is greater than or equal to"),
            (FilterOperator.IsGreaterThan, "Is greater than"), (FilterOperator.IsLessThanOrEqualTo, "Is less than or equal to"),
            (FilterOperator.IsLessThan, "Is less than")
        ];
        static readonly (FilterOperator Op, string Text)[] Nulls =
            [(FilterOperator.IsNull, "Is null"), (FilterOperator.IsNotNull, "Is not null")];

        public static IReadOnlyList<(FilterOperator Op, string Text)> For(Type? type)
        {
            if (type is null || type == typeof(string) || type == typeof(object)) return Strings;
            var nullable = !type.IsValueType || Nullable.GetUnderlyingType(type) is not null;
            var t = Nullable.GetUnderlyingType(type) ?? type;
            var list = t == typeof(bool) || t.IsEnum || t == typeof(Guid) ? Equality : Ordered;
            return nullable ? [.. list, .. Nulls] : list;
        }
    }
}
