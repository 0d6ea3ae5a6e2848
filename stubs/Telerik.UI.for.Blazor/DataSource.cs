// Stand-in for Telerik UI for Blazor: the Telerik.DataSource sort and filter descriptors, and the
// rules the grid uses to apply them to in-memory data (strings compare case-insensitively).
using System.Globalization;

namespace Telerik.DataSource
{
    public enum ListSortDirection { Ascending, Descending }

    public class SortDescriptor
    {
        public SortDescriptor() { }
        public SortDescriptor(string member, ListSortDirection sortDirection) { Member = member; SortDirection = sortDirection; }
        public string? Member { get; set; }
        public ListSortDirection SortDirection { get; set; }
    }

    /// <summary>
    /// Telerik's enum also has IsContainedIn, IsNullOrEmpty and IsNotNullOrEmpty, which this stub
    /// lacks.
    /// </summary>
    public enum FilterOperator
    {
        IsLessThan, IsLessThanOrEqualTo, IsEqualTo, IsNotEqualTo, IsGreaterThanOrEqualTo, IsGreaterThan,
        StartsWith, EndsWith, Contains, DoesNotContain, IsNull, IsNotNull, IsEmpty, IsNotEmpty
    }

    public enum FilterCompositionLogicalOperator { And, Or }

    public interface IFilterDescriptor { }

    public class FilterDescriptor : IFilterDescriptor
    {
        public FilterDescriptor() { }
        public FilterDescriptor(string member, FilterOperator filterOperator, object? filterValue)
        { Member = member; Operator = filterOperator; Value = filterValue; }
        public string? Member { get; set; }
        public Type? MemberType { get; set; }
        public FilterOperator Operator { get; set; }
        public object? Value { get; set; }
    }

    public class CompositeFilterDescriptor : IFilterDescriptor
    {
        public FilterCompositionLogicalOperator LogicalOperator { get; set; }
        public ICollection<IFilterDescriptor> FilterDescriptors { get; set; } = new List<IFilterDescriptor>();
    }

    internal static class FilterEngine
    {
        public static bool NeedsNoValue(FilterOperator op) =>
            op is FilterOperator.IsNull or FilterOperator.IsNotNull or FilterOperator.IsEmpty or FilterOperator.IsNotEmpty;

        public static FilterOperator DefaultOperator(Type? type) =>
            type == typeof(string) ? FilterOperator.Contains : FilterOperator.IsEqualTo;

        public static bool IsActive(IFilterDescriptor d) => d switch
        {
            FilterDescriptor f => NeedsNoValue(f.Operator) || (f.Value is not null && f.Value is not ""),
            CompositeFilterDescriptor c => c.FilterDescriptors.Any(IsActive),
            _ => false
        };

        public static IFilterDescriptor Clone(IFilterDescriptor d) => d switch
        {
            FilterDescriptor f => new FilterDescriptor(f.Member!, f.Operator, f.Value) { MemberType = f.MemberType },
            CompositeFilterDescriptor c => new CompositeFilterDescriptor
            { LogicalOperator = c.LogicalOperator, FilterDescriptors = c.FilterDescriptors.Select(Clone).ToList() },
            _ => d
        };

        public static bool Matches(object item, IFilterDescriptor d)
        {
            if (!IsActive(d)) return true;
            if (d is FilterDescriptor f) return Test(Telerik.Blazor.Components.Fields.Get(item, f.Member), f.Operator, f.Value);
            var c = (CompositeFilterDescriptor)d;
            var active = c.FilterDescriptors.Where(IsActive);
            return c.LogicalOperator == FilterCompositionLogicalOperator.Or
                ? active.Any(x => Matches(item, x))
                : active.All(x => Matches(item, x));
        }

        public static bool Test(object? value, FilterOperator op, object? filter)
        {
            switch (op)
            {
                case FilterOperator.IsNull: return value is null;
                case FilterOperator.IsNotNull: return value is not null;
                case FilterOperator.IsEmpty: return value is string { Length: 0 };
                case FilterOperator.IsNotEmpty: return value is not string { Length: 0 };
                case FilterOperator.Contains or FilterOperator.DoesNotContain or FilterOperator.StartsWith or FilterOperator.EndsWith:
                    var text = value?.ToString();
                    var part = filter?.ToString() ?? "";
                    if (text is null) return op == FilterOperator.DoesNotContain;
                    const StringComparison ic = StringComparison.CurrentCultureIgnoreCase;
                    return op switch
                    {
                        FilterOperator.Contains => text.Contains(part, ic),
                        FilterOperator.DoesNotContain => !text.Contains(part, ic),
                        FilterOperator.StartsWith => text.StartsWith(part, ic),
                        _ => text.EndsWith(part, ic)
                    };
            }
            // A date typed without a time matches the whole day for (not) equal.
            if (op is FilterOperator.IsEqualTo or FilterOperator.IsNotEqualTo && value is DateTime dv
                && ConvertTo(filter, typeof(DateTime)) is DateTime df && df.TimeOfDay == TimeSpan.Zero)
                return (dv.Date == df) == (op == FilterOperator.IsEqualTo);
            var cmp = Compare(value, filter);
            return op switch
            {
                FilterOperator.IsEqualTo => cmp == 0,
                FilterOperator.IsNotEqualTo => cmp != 0,
                FilterOperator.IsLessThan => cmp < 0,
                FilterOperator.IsLessThanOrEqualTo => cmp <= 0,
                FilterOperator.IsGreaterThan => cmp > 0,
                FilterOperator.IsGreaterThanOrEqualTo => cmp >= 0,
                _ => false
            };
        }

        // Null when the two cannot be ordered (one of them null, or unrelated types).
        public static int? Compare(object? a, object? b)
        {
            if (a is null || b is null) return a is null && b is null ? 0 : null;
            if (a is string sa) return string.Compare(sa, b.ToString(), CultureInfo.CurrentCulture, CompareOptions.IgnoreCase);
            var bb = ConvertTo(b, a.GetType());
            if (bb is null) return string.Compare(a.ToString(), b.ToString(), CultureInfo.CurrentCulture, CompareOptions.IgnoreCase);
            if (a is IComparable ca) { try { return ca.CompareTo(bb); } catch (ArgumentException) { } }
            return a.Equals(bb) ? 0 : null;
        }

        // Order for sorting: nulls first, then the values' own order.
        public static int SortCompare(object? a, object? b)
        {
            if (a is null || b is null) return a is null ? (b is null ? 0 : -1) : 1;
            if (a is string sa && b is string sb) return string.Compare(sa, sb, StringComparison.CurrentCulture);
            if (a.GetType() == b.GetType() && a is IComparable ca) return ca.CompareTo(b);
            return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture);
        }

        public static object? ConvertTo(object? value, Type type)
        {
            if (value is null) return null;
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(object) || type.IsInstanceOfType(value)) return value;
            try
            {
                if (type.IsEnum)
                    return value is string s ? (Enum.TryParse(type, s, true, out var e) ? e : null) : Enum.ToObject(type, value);
                if (value is string str)
                {
                    if (type == typeof(DateTime)) return DateTime.TryParse(str, CultureInfo.CurrentCulture, DateTimeStyles.None, out var dt) ? dt : null;
                    if (type == typeof(Guid)) return Guid.TryParse(str, out var g) ? g : null;
                }
                return Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
            }
            catch (Exception e) when (e is FormatException or InvalidCastException or OverflowException or ArgumentException) { return null; }
        }
    }
}
