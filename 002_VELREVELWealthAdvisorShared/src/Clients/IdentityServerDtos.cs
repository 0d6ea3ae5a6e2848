/*
 * Four property-less body types for IdentityServerClient; each serializes as {}, and reading one
 * ignores every JSON field.
 */
namespace VELREVEL.WealthAdvisor.Shared.Clients
{
    public class UserDto
    {
    }

    public class UserDto2
    {
    }

    public class GetUserResult
    {
    }

    public class UserClaimDto
    {
    }
}
