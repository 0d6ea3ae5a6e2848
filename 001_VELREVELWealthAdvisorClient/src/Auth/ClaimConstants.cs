/*
 * Holds the standard given_name claim type string used for a user's given name.
 */
namespace VELREVEL.WealthAdvisor.Client.Auth;

public static class ClaimConstants
{
    public const string GivenName = "given_name";
}
