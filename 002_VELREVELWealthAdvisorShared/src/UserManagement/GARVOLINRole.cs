using System.ComponentModel.DataAnnotations;

namespace VELREVEL.WealthAdvisor.Shared.UserManagement;

public enum GARVOLINRole
{
    /// <summary>
    /// No member is 0, so default(GARVOLINRole) matches no role.
    /// </summary>
    Advisor = 1,
    [Display(Name = "Registered Rep")]
    RegisteredRep = 2,
    Internal = 3,
    [Display(Name = "IAS Advisor")]
    IASAdvisor = 4,
    /// <summary>
    /// The account owner. The user grid offers no remove or reinvite for this role.
    /// </summary>
    [Display(Name = "Owner")]
    beldaVoOwner = 5
}
