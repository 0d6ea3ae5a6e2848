namespace VELREVEL.WealthAdvisor.Shared.Enums.System;

/// <summary>
/// Defines a <see cref="global::System.Attribute"/> which can be used to represent a <see cref="string"/> value.
/// </summary>
public class StringValue : global::System.Attribute
{
    /// <summary>
    /// Gets the value.
    /// </summary>
    public string Value { get; private set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="StringValue"/> class.
    /// </summary>
    public StringValue(string value)
    {
        // Value can only be set here, so it is fixed once the attribute is constructed.
        Value = value;
    }
}
