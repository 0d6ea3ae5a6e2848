/*
 * Opens either of two fixed external pages in a new browser tab through JavaScript interop.
 */
using Microsoft.JSInterop;

namespace VELREVEL.WealthAdvisor.Client.Shared.Navigation
{
    public class JourneyGuide
    {
        private readonly IJSRuntime _jsRuntime;
        public readonly string LinkText = "JourneyGuide Login";
        public readonly string DemoLinkText = "JourneyGuide Demo";

        public JourneyGuide(IJSRuntime jsRuntime)
        {
            _jsRuntime = jsRuntime;
        }

        public async Task OpenDemoLink()
        {
            // Calls the browser's window.open with target "_blank", so the current app tab stays
            // in place.
            await _jsRuntime.InvokeVoidAsync("open", "https://coplanning.hubs.vidyard.com/watch/zRzoazqQ6uJRCZrmu9YmRo", "_blank");
        }

        public async Task OpenLink()
        {
            await _jsRuntime.InvokeVoidAsync("open", "https://advisor.journeyguideplanning.com/#/login", "_blank");
        }
    }
}
