namespace VELREVEL.WealthAdvisor.Shared;

/// <summary>
/// A closed set of named values; two instances are equal when they are of the same type and
/// carry the same value.
/// </summary>
public abstract class Enumeration
{
    public int Value { get; }

    public string DisplayName { get; }

    protected Enumeration(int value, string displayName)
    {
        Value = value;
        DisplayName = displayName;
    }

    public override string ToString() => DisplayName;

    public override bool Equals(object? obj) =>
        obj is Enumeration other && other.GetType() == GetType() && other.Value == Value;

    public override int GetHashCode() => HashCode.Combine(GetType(), Value);
}
