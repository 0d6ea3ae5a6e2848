/*
 * Declares an async contract for reading the browser window's dimensions.
 */
using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Services;

public interface IBrowserWindowService
{
	Task<BrowserWindowDimensions> GetBrowserWindowDimensionsAsync();
}
