/*
 * Shapes one alert as a long Id plus an Attributes object holding priority, subject, status,
 * formatted account numbers, type, and created and viewed times.
 */
namespace VELREVEL.WealthAdvisor.Shared.Clients.SchwabAlertsApi
{
    public class Alerts
    {
        public long Id { get; set; }
        public AlertAttributes Attributes { get; set; }
    }

    public class AlertAttributes
    {
        public AlertAttributesPriority Priority { get; set; }
        public string Subject { get; set; }
        public string Status { get; set; }
        public string FormattedAccount { get; set; }
        public System.DateTimeOffset CreatedDate { get; set; }
        public System.DateTimeOffset ViewedDate { get; set; }
        public string FormattedMasterAccount { get; set; }
        public string Type { get; set; }
    }
}
