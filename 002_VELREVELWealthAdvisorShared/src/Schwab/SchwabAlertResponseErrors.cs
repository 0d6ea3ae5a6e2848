/*
 * Wraps a list of SchwabAlertResponseError items under one errors property.
 */
using System.Collections.Generic;

namespace VELREVEL.WealthAdvisor.Shared.Schwab
{
    public class SchwabAlertResponseErrors
    {
        public List<SchwabAlertResponseError> errors { get; set; }
    }
}
