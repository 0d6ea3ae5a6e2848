/*
 * Declares an async call that returns all single sign-on providers as a list.
 */
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;

namespace VELREVEL.WealthAdvisor.Client.Services;

public interface ISingleSignOnProvidersClient
{
    Task<List<SingleSignOnProvider>> GetAll();
}
