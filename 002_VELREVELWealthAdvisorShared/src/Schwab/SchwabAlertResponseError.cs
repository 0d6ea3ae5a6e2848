/*
 * An empty class with no members, so an instance holds no error data.
 */
namespace VELREVEL.WealthAdvisor.Shared.Schwab
{
    public class SchwabAlertResponseError
    {
    }
}
