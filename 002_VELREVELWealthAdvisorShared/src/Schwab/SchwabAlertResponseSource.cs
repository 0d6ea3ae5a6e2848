/*
 * Three string fields, pointer, parameter and header, with no behavior.
 */
namespace VELREVEL.WealthAdvisor.Shared.Schwab
{
    public class SchwabAlertResponseSource
    {
        public string pointer { get; set; }
        public string parameter { get; set; }
        public string header { get; set; }
    }
}
