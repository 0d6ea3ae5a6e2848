using System.ComponentModel.DataAnnotations;

namespace VELREVEL.WealthAdvisor.Shared.Validation;

/// <summary>
/// Indicates the attributed property does not have a null or an empty value. An empty value is a 0 length string, but not
/// a string containing only spaces. If spaces are essentially null or empty, then consider using a trimming converter/model
/// binder to trim the strings server side and return back the empty values.
/// 
/// <example>
/// <code>
/// [NotNullOrEmpty(ErrorMessage="{0} cannot be an empty string."]
/// public string Name {get; set;}
/// </code>
/// More commonly, this attribute is used with string resources.
/// <code>
/// [NotNullOrEmpty(ErrorMessageResourceName="StringEmpty", ErrorMessageResourceType=typeof(StringResources)]
/// public string Company {get; set;}
/// </code>
/// </example> 
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = false)]
public class NotNullOrEmptyAttribute : ValidationAttribute
{
    /// <summary>
    /// The default message displayed if no validation message is specified
    /// </summary>
    public const string DefaultErrorMessage = "The {0} field must not be null or empty";

    /// <summary>
    /// Constructor with no message. Provides no localizable resource keys.
    /// </summary>
    public NotNullOrEmptyAttribute() : base(DefaultErrorMessage)
    {
    }

    /// <summary>
    /// Checks that the value is neither null, an empty Guid nor an empty string.
    /// </summary>
    /// <param name="value">The object to validate</param>
    /// <returns>Whether validation succeeded.</returns>
    public override bool IsValid(object value)
    {
        // nulls are invalid
        if (value == null)
            return false;

        // empty Guids are invalid
        if (value is Guid guidvalue)
            return guidvalue != Guid.Empty;

        // The value here is non-null and not a Guid; a nullable Guid arrives either boxed as Guid
        // or as null, and both cases were handled above.
        var stringValue = value as string;
        if (stringValue != null)
        {
            // Only an exact zero-length string fails, so " " passes.
            return stringValue != string.Empty;
        }

        // Any other type passes, including numeric zero and empty collections.
        return true;
    }

}
