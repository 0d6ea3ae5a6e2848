/*
 * Declares an async fetch of the Schwab enrollment page, which may return null.
 */
using VELREVEL.WealthAdvisor.Shared.Schwab;

namespace VELREVEL.WealthAdvisor.Client.Services;

public interface ISchwabService
{
    Task<SchwabEnrollmentDTO?> RetrieveEnrollmentPage();
}
