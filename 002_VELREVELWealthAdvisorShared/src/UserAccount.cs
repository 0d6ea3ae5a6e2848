/*
 * Describes the signed-in user, an optional supported user whose contact takes over for the
 * session, the user's claims identity and the linked SSO accounts.
 */
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using System.Security.Claims;

namespace VELREVEL.WealthAdvisor.Shared;

public class UserAccount
{
    public Guid UserId { get; set; }

    public Guid ContactId { get; set; }

    public Guid GetSessionContactId()
    {
        // An empty SupportedUser_ContactId means there is no supported user, so the method falls
        // back to the user's own ContactId.
        return SupportedUser_ContactId == Guid.Empty ? ContactId : SupportedUser_ContactId;
    }

    public string FirstName { get; set; }

    public string LastName { get; set; }

    public string Username { get; set; }

    public string PrimaryEmail { get; set; }

    //i.e. [AØs,Broker Dealer,Custodian] for product subscriptions
    public List<string> Roles { get; set; }

    //Supported user
    public string SupportedUser_PrimaryEmail { get; set; }

    public Guid SupportedUser_ContactId { get; set; }

    public ClaimsIdentity ClaimsIdentity { get; set; }

    public List<SingleSignOnAccountDto> SsoAccounts { get; set; } = new();
}
