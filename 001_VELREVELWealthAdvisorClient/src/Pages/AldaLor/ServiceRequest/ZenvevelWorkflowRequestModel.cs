/*
 * Form model for a workflow request, checked through data annotations. Workgroup, ticket type and
 * details are required, and details are capped at 2048 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.ServiceRequest;

public class ZenvevelWorkflowRequestModel
{
    private string? _phone;
    private string? _email;
    
    [Required(ErrorMessage = "Workgroup is required.")]
    public string? Workgroup { get; set; }
    
    [Required(ErrorMessage = "Ticket Type is required.")]
    public string? TicketType { get; set; }

    [Required(ErrorMessage = "Request details are required.")]
    [StringLength(2048, ErrorMessage = "Details are too long.")]
    public string? Details { get; set; }

    /// <summary>
    /// Takes ten digits in 3-3-4 groups, with optional parentheses and dashes; for example, both
    /// 555-123-4567 and (555)123-4567 match.
    /// </summary>
    [RegularExpression(@"^\(?\d{3}?\)??-??\(?\d{3}?\)??-??\(?\d{4}?\)??-?$", ErrorMessage = "Please enter a valid phone number.")]
    public string? Phone 
    {
        get => _phone;
        // Blank or whitespace-only input is stored as null, so an empty optional field is treated
        // as absent instead of failing the pattern.
        set => _phone = string.IsNullOrWhiteSpace(value) ? null : value;
    }

    public string? Ext { get; set; }

    [EmailAddress(ErrorMessage = "Please enter a valid email address.")]
    public string? Email
    {
        get => _email;
        // Uses the same normalization as Phone: whitespace-only input is stored as null.
        set => _email = string.IsNullOrWhiteSpace(value) ? null : value;
    }
    
    public int FileCount { get; set; }
    
    public int? ClientId { get; set; }
    
    public int? CustodianAccountId { get; set; }
}
