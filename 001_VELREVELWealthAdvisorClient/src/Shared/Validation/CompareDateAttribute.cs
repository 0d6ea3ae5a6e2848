/*
 * Validation attribute that passes a date only when it is earlier than another date property on
 * the same object, found by name through reflection.
 */
using System.ComponentModel.DataAnnotations;

namespace VELREVEL.WealthAdvisor.Client.Shared.Validation;

public class CompareDateAttribute : ValidationAttribute
{
    public string CompareToDateTimeProperty;

    public CompareDateAttribute(string compareToPropertyName)
    {
        CompareToDateTimeProperty = compareToPropertyName;
    }

    protected override ValidationResult? IsValid(object? value, ValidationContext validationContext)
    {
        var val = (DateTime?)value;
        // This doesn't really regard UTC right, because the offset isn't looked at
        var comp = (DateTime?)validationContext.ObjectInstance.GetType()
            .GetProperty(CompareToDateTimeProperty)?.GetValue(validationContext.ObjectInstance, null);

        // Lifted comparison is false when either side is null, so a null value, a null compared
        // date or a misspelled property name all fail, as do equal dates.
        if (!(val < comp)) return new ValidationResult(ErrorMessage);

        return ValidationResult.Success;
    }
}
