using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Services;

public interface IGarvolinSsoService
{
    /// <summary>
    /// Schwab takes the raw query parameters as a dictionary, unlike the other providers, which use
    /// only a provider id.
    /// </summary>
    Task<SsoResponseDTO> GetSchwabSsoToken(IDictionary<string, string> queryParams);
    /// <summary>
    /// Returns the SSO token for any provider identified by its GUID.
    /// </summary>
    Task<SsoResponseDTO> GetSsoToken(Guid singleSignOnProviderId);
    /// <summary>
    /// Function for handling the submit event of a Hidden Form for basic SSO redirect.
    /// </summary>
    /// <param name="singleSignOnProviderId">GUID for the SSO Provider to use.</param>
    /// <param name="formElementReference">Reference to the HTML form element being submitted. <code>@ref</code> required</param>
    /// <param name="request">Single character 'I' or 'L' for Institutional or Licensed Advisor into modes.</param>
    /// <param name="taskId">For Schwab Workflow.</param>
    /// <param name="productCode">For Nationwide Quotes and Applications.</param>
    Task SubmitFormBasicAsync(
        Guid singleSignOnProviderId,
        ElementReference formElementReference,
        string? request = null,
        string? taskId = null,
        string? productCode = null);
    
    Task SubmitFormFrameAsync(
        Guid singleSignOnProviderId, 
        ElementReference formElementReference,
        string? frameId = null,
        string? productCode = null);
}
