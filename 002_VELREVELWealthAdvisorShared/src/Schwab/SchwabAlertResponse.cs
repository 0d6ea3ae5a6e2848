/*
 * Holds a list of SchwabAlertDetail items plus three integer counters about the result set.
 */
using System.Collections.Generic;

namespace VELREVEL.WealthAdvisor.Shared.Schwab
{
    public class SchwabAlertResponse
    {
        public List<SchwabAlertDetail> alerts { get; set; }
        public int nextRowId { get; set; }
        public int totalCount { get; set; }
        public int responseActual { get; set; }
    }
}
