/*
 * Obtains single sign-on responses for providers over an injected HttpClient and hands them to
 * page JavaScript that submits an HTML form. _urlMap turns a provider id into its relative
 * endpoint path, and the GetTokenAsync overloads add request, id or caller-supplied query
 * parameters to that path. Each submit method first fetches a response, then passes its
 * EndpointUrl and EncodedRawAssertion, plus either RelayState or a frame id, to one of the
 * SsoFunctions JavaScript functions. A token is therefore requested anew for every submission.
 */
using System;
using System.Collections.Generic;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;

namespace VELREVEL.WealthAdvisor.Client.Services;

public class GarvolinSsoService : IGarvolinSsoService
{
    private readonly HttpClient _httpClient;
    private readonly IJSRuntime _jsRuntime;

    /// <summary>
    /// These are dotted JavaScript identifiers that IJSRuntime resolves from window. Renaming
    /// either these constants or the script functions breaks form submission.
    /// </summary>
    public static class SsoFunctions
    {
        public const string SubmitFormBasic = "SsoFunctions.SubmitFormBasic";
        public const string SubmitFormFrame = "SsoFunctions.SubmitFormFrame";
        public const string SubmitFormNewTab = "SsoFunctions.SubmitFormNewTab";
    }

    /// <summary>
    /// Every lookup uses the indexer, so an id missing from this map throws KeyNotFoundException
    /// before any request is sent. Supporting a new provider means adding its path here.
    /// </summary>
    private readonly IDictionary<Guid, string> _urlMap;

    public GarvolinSsoService(HttpClient httpClient, IJSRuntime jsRuntime)
    {
        _httpClient = httpClient;
        _jsRuntime = jsRuntime;
        _urlMap = new Dictionary<Guid, string>
        {
            { SingleSignOnProviders.RedOak.Id, "redoaksso" },
            { SingleSignOnProviders.Schwab.Id, "schwabsso" },
            { SingleSignOnProviders.Zenvevel.Id, "zenvevelsso" },
            { SingleSignOnProviders.QuestCe.Id, "questcesso" },
            { SingleSignOnProviders.Docupace.Id, "docupacesso" },
            { SingleSignOnProviders.Pershing.Id, "pershingsso" },
            { SingleSignOnProviders.BlackDiamond.Id, "blackdiamondsso" },
            { SingleSignOnProviders.Wove.Id, "wovesso" },
            { SingleSignOnProviders.Fidelity.Id, "fidelitysso" }
        };
    }

    public async Task<SsoResponseDTO?> GetSsoToken(Guid singleSignOnProviderId)
    {
        // Requests the mapped path with no query string, unlike the submit methods.
        return await _httpClient.GetFromJsonAsync<SsoResponseDTO>(_urlMap[singleSignOnProviderId]);
    }

    /// <summary>
    /// Forwards the caller's parameters unchanged to that provider's mapped path. Null values are
    /// dropped by AddQueryString, as in the other overload.
    /// </summary>
    public async Task<SsoResponseDTO?> GetSchwabSsoToken(IDictionary<string, string?> queryParams)
    {
        return await GetTokenAsync(SingleSignOnProviders.Schwab.Id, queryParams);
    }

    private async Task<SsoResponseDTO?> GetTokenAsync(Guid singleSignOnProviderId, string? request = null,
        string? id = null)
    {
        // Either value may be null, and AddQueryString skips null entries. With neither value the
        // bare provider path is requested, and request "x" with a null id gives path?request=x.
        return await GetTokenAsync(singleSignOnProviderId, new Dictionary<string, string?>
        {
            { "request", request },
            { "id", id }
        });
    }

    public async Task SubmitFormBasicAsync(Guid singleSignOnProviderId, ElementReference formElementReference,
        string? request = null, string? taskId = null, string? productCode = null)
    {
        // taskId reaches the server as the id query parameter, while productCode goes only to the
        // JavaScript call, not to the token request.
        await SubmitFormAsync(SsoFunctions.SubmitFormBasic, singleSignOnProviderId, formElementReference, request,
            taskId, productCode);
    }

    public async Task SubmitFormFrameAsync(Guid singleSignOnProviderId, ElementReference formElementReference, string? frameId = null, string? productCode = null)
    {
        // The token is requested with no request or id. The frame id then takes the argument slot
        // that RelayState fills in SubmitFormAsync, so the response's RelayState is not passed on
        // here.
        var ssoResponseDto = await GetTokenAsync(singleSignOnProviderId);
        await SubmitFormFrameAsync(formElementReference, ssoResponseDto.EndpointUrl,
            ssoResponseDto.EncodedRawAssertion, frameId, productCode);
    }

    private async Task SubmitFormFrameAsync(ElementReference formElementReference, string endpointUrl,
        string encodedRawAssertion, string? frameId = null, string? productCode = null)
    {
        // The script receives its arguments by position: form, endpoint URL, assertion, frame id,
        // product code. This order must stay in step with the JavaScript function.
        await _jsRuntime.InvokeVoidAsync(SsoFunctions.SubmitFormFrame, formElementReference, endpointUrl,
            encodedRawAssertion, frameId, productCode);
    }

    /// <summary>
    /// Takes the JavaScript function name as a parameter, so any SsoFunctions entry expecting form,
    /// endpoint, assertion, relay state and product code can reuse it. The JS call runs only after
    /// the token request has returned.
    /// </summary>
    private async Task SubmitFormAsync(string ssoFunction, Guid singleSignOnProviderId,
        ElementReference formElementReference, string? request = null, string? taskId = null, string? productCode = null)
    {
        var ssoResponseDto = await GetTokenAsync(singleSignOnProviderId, request, taskId);
        await _jsRuntime.InvokeVoidAsync(ssoFunction, formElementReference, ssoResponseDto.EndpointUrl,
            ssoResponseDto.EncodedRawAssertion, ssoResponseDto.RelayState, productCode);
    }

    private async Task<SsoResponseDTO?> GetTokenAsync(Guid singleSignOnProviderId,
        IDictionary<string, string?> queryParams)
    {
        // Every token request except GetSsoToken builds its path here, so the same null-skipping
        // and escaping rules apply to all of them.
        var requestPath = QueryHelpers.AddQueryString(_urlMap[singleSignOnProviderId], queryParams);
        return await _httpClient.GetFromJsonAsync<SsoResponseDTO>(requestPath);
    }
}
