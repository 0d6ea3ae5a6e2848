/*
 * Receives the market commentary documents it displays from its parent component through a single
 * parameter.
 */
using VELREVEL.WealthAdvisor.Client.Services.Zenvevel.Documents;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using System.Collections.Generic;

namespace VELREVEL.WealthAdvisor.Client.Shared.AldaLor
{
    public partial class MarketCommentaryDashboardComponent 
    {
        [Parameter]
        public List<FormDocument> Documents { get; set; }
    }
}
