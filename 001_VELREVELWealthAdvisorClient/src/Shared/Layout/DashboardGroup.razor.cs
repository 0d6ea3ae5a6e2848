/*
 * Component parameters for a grouped dashboard section: an optional title, wrapped child content,
 * and extra CSS classes.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace VELREVEL.WealthAdvisor.Client.Shared.Layout;

public partial class DashboardGroup : ComponentBase
{
	[Parameter]
	public string? Title { get; set; }

	[Parameter]
	public RenderFragment? ChildContent { get; set; }

	/// <summary>
	/// Defaults to empty rather than null.
	/// </summary>
	[Parameter]
	public string Class { get; set; } = string.Empty;
}
