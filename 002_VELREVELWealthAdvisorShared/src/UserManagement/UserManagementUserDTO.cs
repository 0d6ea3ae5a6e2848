using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace VELREVEL.WealthAdvisor.Shared.UserManagement;
public class UserManagementUserDTO
{
    public Guid UserId { get; set; }

    [Required(ErrorMessage = "First name required")]
    public string FirstName { get; set; }

    [Required(ErrorMessage = "Last name required")]
    public string LastName { get; set; }

    [Required(ErrorMessage = "Email address required")]
    [EmailAddress(ErrorMessage = "Invalid email address")]
    public string Email { get; set; }

    /// <summary>
    /// Accepts 555-123-4567, (555) 123-4567 or +1 555.123.4567. A separator after the area code is
    /// required, so 5551234567 fails. Null or empty passes.
    /// </summary>
    [RegularExpression(@"^(\+0?1\s)?\(?\d{3}\)?[\s.-]\d{3}[\s.-]\d{4}$", ErrorMessage = "Invalid mobile number")]
    public string Phone { get; set; }

    /// <summary>
    /// Nullable so Required can reject an unset role; a plain enum always holds a value.
    /// </summary>
    [Required(ErrorMessage = "Role required")]
    public GARVOLINRole? Role { get; set; }

    public string Address1 { get; set; }

    public string Address2 { get; set; }

    public string City { get; set; }

    public string State { get; set; }

    public string ZipCode { get; set; }

    // Read-only properties on the BFF. Flag on back-off
    public bool TermsAccepted { get; set; }
    public bool TwoFactorEnabled { get; set; }

    //used for sending sso account number email
    public List<SingleSignOnAccountDto> SingleSignOnAccountDtos { get; set; } = new();

    /// <summary>
    /// Determines whether the specified object is equal to the current object.
    /// </summary>
    /// <param name="obj">The object to compare with the current object.</param>
    /// <returns><see langword="true"/> if the specified object is equal to the current object; otherwise. <see langword="false"/></returns>
    public override bool Equals(object obj)
    {
        // Equality uses UserId only, so DTOs that still hold Guid.Empty all compare equal.
        return (obj != null && obj is UserManagementUserDTO && UserId == (obj as UserManagementUserDTO).UserId);
    }

    /// <summary>
    /// Serves as the default hash function.
    /// </summary>
    /// <returns>A hash code for the current object.</returns>
    public override int GetHashCode()
    {
        // Must hash the same field that Equals compares.
        return UserId.GetHashCode();
    }
}
