/*
 * Code-behind for a quick-access tile that either opens a redirect address or submits a sign-on
 * form for one provider. OnInitialized runs once: it works out whether the user's account has an
 * SSO link to the given provider and captures the override address from RedirectUrlGenerator.
 * OnParametersSet runs on every parameter change and recomputes the image source. HandleSso
 * prefers the override address over a form submission. Otherwise it hands the rendered form
 * element to the SSO service as either a frame or a basic submission, with _isLoading set around
 * the work.
 */
using VELREVEL.WealthAdvisor.Client.Models;
using VELREVEL.WealthAdvisor.Client.Services;
using VELREVEL.WealthAdvisor.Shared;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace VELREVEL.WealthAdvisor.Client.Shared.AldaLor
{
    public partial class QuickAccessItem
    {
        [Inject] private QuickAccessConfig QuickAccessConfig { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }
        [Inject] private IJSRuntime JsRuntime { get; set; }
        [Inject] private IGarvolinSsoService SsoService { get; set; }

        [Parameter] public SingleSignOnProvider SingleSignOnProvider { get; set; }
        [Parameter] public string LoginUrl { get; set; }
        [Parameter] public string? ImageUrl { get; set; }
        [Parameter] public string ImageName { get; set; }
        [Parameter] public UserAccount UserAccount { get; set; }
        [Parameter] public bool AccountRequired { get; set; }
        [Parameter] public string Tooltip { get; set; }
        [Parameter] public Func<string> RedirectUrlGenerator { get; set; }
        [Parameter] public bool SubmitFrame { get; set; }
        [Parameter] public string ProductCode { get; set; }

        private ElementReference _formElementReference;
        private bool _isSsoEnabled;
        private string _overrideUrl = string.Empty;
        private bool _isLoading;
        private string _imageSrc;

        protected override void OnInitialized()
        {
            // UserAccount and its SsoAccounts must be non-null here. The result is true when any
            // linked account's provider id equals this provider's Id, and it is not refreshed on
            // later parameter changes.
            _isSsoEnabled = UserAccount.SsoAccounts.Any(x => x.SingleSignOnProviderId == SingleSignOnProvider.Id);

            if (RedirectUrlGenerator != null)
            {
                // The generator is called only once, at initialization; a non-empty result makes
                // HandleSso skip form submission entirely.
                _overrideUrl = RedirectUrlGenerator();
            }
        }

        protected override void OnParametersSet()
        {
            // An explicit ImageUrl wins; otherwise the two strings are joined as they are, e.g.
            // base "img/" and name "tile.png" give "img/tile.png", so the base must carry its own
            // trailing separator.
            _imageSrc = ImageUrl ?? QuickAccessConfig.ImageBaseUrl + ImageName;
        }

        /// <summary>
        /// Shows the overlay while the sign-on or redirect runs; a failed sign-on is logged and the
        /// overlay cleared.
        /// </summary>
        private async Task HandleSso()
        {
            _isLoading = true;

            // Because _overrideUrl defaults to empty, this branch runs only when the generator
            // returned a non-empty address.
            if (!string.IsNullOrEmpty(_overrideUrl))
            {
                // Opens the override address in a new browser tab through window.open; the
                // window it returns is not read back.
                await JsRuntime.InvokeVoidAsync("open", _overrideUrl, "_blank");
                _isLoading = false;
                return;
            }

            try
            {
                if (SubmitFrame)
                {
                    // Frame submission gets a fresh GUID string on each call; basic submission
                    // below passes null for those two arguments instead.
                    await SsoService.SubmitFormFrameAsync(SingleSignOnProvider.Id, _formElementReference, Guid.NewGuid().ToString(), ProductCode);
                }
                else
                {
                    await SsoService.SubmitFormBasicAsync(SingleSignOnProvider.Id, _formElementReference, null, null, ProductCode);
                }
            }
            catch (Exception exception)
            {
                // The exception is only written to the console, so control falls through and the
                // loading flag is still cleared.
                Console.WriteLine(exception);
            }

            _isLoading = false;
        }
    }
}
