using VELREVEL.WealthAdvisor.Shared.Authorization;
using Telerik.Blazor.Components;
using MudBlazor;
using VELREVEL.WealthAdvisor.Client.Extensions;
using VELREVEL.WealthAdvisor.Client.Shared.Searching;
using Microsoft.JSInterop;
using VELREVEL.WealthAdvisor.Client.Interop;
using BIUsers.Authorization.Blazor;
using VELREVEL.WealthAdvisor.Client.Shared.Authorization;
using VELREVEL.WealthAdvisor.Client.Shared.Utilities;
using VELREVEL.WealthAdvisor.Client.Shared.Utilities.Formatters;
using VELREVEL.WealthAdvisor.Client.Shared.Navigation;
using VELREVEL.WealthAdvisor.Shared;
using Microsoft.FeatureManagement;
using Microsoft.Extensions.Configuration;
using VELREVEL.WealthAdvisor.Client.Shared.Authentication;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace VELREVEL.WealthAdvisor.Client
{
    /// <summary>
    /// Renders nothing; the class serves only as a holder for the shared using directives of the
    /// Shared components.
    /// </summary>
    public class _Imports : ComponentBase
    {
        /// <summary>
        /// Left empty on purpose, so placing this component produces no output.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
        }
    }
}
