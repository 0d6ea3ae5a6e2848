/*
 * Wraps a user-management DTO as a grid row, copying the DTO's fields and adding three Processing
 * flags.
 */
using VELREVEL.WealthAdvisor.Shared.UserManagement;

namespace VELREVEL.WealthAdvisor.Client.Models
{
    public class GARVOLINGridRow : UserManagementUserDTO
    {
        public GARVOLINGridRow()
        {
        }

        public GARVOLINGridRow(UserManagementUserDTO dto)
        {
            UserId = dto.UserId;
            FirstName = dto.FirstName;
            LastName = dto.LastName;
            Email = dto.Email;
            Phone = dto.Phone;
            Role = dto.Role;
            // A null account list becomes an empty list, so row code can enumerate it without a
            // null check.
            SingleSignOnAccountDtos = dto.SingleSignOnAccountDtos ?? new();
            TermsAccepted = dto.TermsAccepted;
            TwoFactorEnabled = dto.TwoFactorEnabled;
            Address1 = dto.Address1;
            Address2 = dto.Address2;
            City = dto.City;
            State = dto.State;
            ZipCode = dto.ZipCode;
        }
        /// <summary>
        /// All three flags start false on a freshly copied row.
        /// </summary>
        public bool ProcessingEdit { get; set; } = false;
        public bool ProcessingRemove { get; set; } = false;
        public bool ProcessingInvite { get; set; } = false;
    }
}
