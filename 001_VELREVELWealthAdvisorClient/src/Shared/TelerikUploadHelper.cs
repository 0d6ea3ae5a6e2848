/*
 * Adds a fixed X-CSRF request header to a Telerik upload request.
 */
using Telerik.Blazor.Components;

namespace VELREVEL.WealthAdvisor.Client.Shared
{
    public class TelerikUploadHelper
    {
        public static void SetAntiforgeryHeader(UploadEventArgs uploadEvent)
        {
            uploadEvent.RequestHeaders.Add("X-CSRF", "1");
        }
    }
}
