/*
 * Defines the Form CRS delivery request and the two validation attributes on its parameters: one
 * checks the email against a regex, the other limits the configuration to a fixed list.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Crs;

public record FormCrsDeliveryRequest(
    [RegexEmailValidation(ErrorMessage = "Email is invalid.")]
    string Email, 
    [ConfigurationValidation(ErrorMessage = "Configuration is invalid. Must be one of: BrokersIFS, Integrity.")]
    string Configuration);

public class RegexEmailValidation : ValidationAttribute
{
    private static readonly Regex EmailValidationRegex = new(@"^(([^<>()\[\]\\.,;:\s@""]+(\.[^<>()\[\]\\.,;:\s@""]+)*)|("".+""))@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}])|(([a-zA-Z\-0-9]+\.)+[a-zA-Z]{2,}))$");

    protected override ValidationResult? IsValid(object? value, ValidationContext validationContext)
    {
        if (value is string email && EmailValidationRegex.IsMatch(email))
        {
            return ValidationResult.Success;
        }

        return new ValidationResult(ErrorMessage);
    }
}

public class ConfigurationValidation : ValidationAttribute
{
    /// <summary>
    /// Contains compares exactly, so brokersifs, a null or any non-string value fails validation.
    /// </summary>
    private static readonly string[] ValidConfigurations = { "BrokersIFS", "Integrity" };

    protected override ValidationResult? IsValid(object? value, ValidationContext validationContext)
    {
        if (value is string config && ValidConfigurations.Contains(config))
        {
            return ValidationResult.Success;
        }

        return new ValidationResult(ErrorMessage);
    }
}
