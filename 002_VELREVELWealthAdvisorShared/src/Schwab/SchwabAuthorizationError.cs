/*
 * Holds the type, code and description strings for one error, with no behavior.
 */
namespace VELREVEL.WealthAdvisor.Shared.Schwab
{
    public class SchwabAuthorizationError
    {
        public string type { get; set; }
        public string code { get; set; }
        public string description { get; set; }
    }
}
