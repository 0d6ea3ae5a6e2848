/*
 * Gets the current window size by calling the page's global JavaScript function
 * getBrowserWindowDimensions through IJSRuntime. Its result is deserialized into
 * BrowserWindowDimensions.
 */
using Microsoft.JSInterop;
using System.Threading.Tasks;

namespace VELREVEL.WealthAdvisor.Client.Services;

public class BrowserWindowService : IBrowserWindowService
{
    private readonly IJSRuntime _jsRuntime;

    public BrowserWindowService(IJSRuntime jsRuntime)
    {
        _jsRuntime = jsRuntime;
    }

    public async Task<BrowserWindowDimensions> GetBrowserWindowDimensionsAsync()
    {
        return await _jsRuntime.InvokeAsync<BrowserWindowDimensions>("getBrowserWindowDimensions");
    }
}
