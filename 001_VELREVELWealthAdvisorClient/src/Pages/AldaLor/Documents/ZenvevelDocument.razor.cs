/*
 * Renders one document either as a compact full-width download button or as a card with title,
 * description and View and Download buttons, chosen by CompactLayout. Every button calls
 * GetDocument, which asks the client service for the document URL and then either downloads it
 * through a JavaScript helper or opens it in a new browser tab. While a request runs, _isLoading
 * disables the buttons and swaps in a spinner or overlay. Each layout also renders a hidden div
 * whose element reference is handed to the download helper.
 */
namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Documents
{
    using VELREVEL.WealthAdvisor.Client.Services.Zenvevel;
    using VELREVEL.WealthAdvisor.Client.Services.Zenvevel.Documents;
    using VELREVEL.WealthAdvisor.Client.Shared;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.JSInterop;
    using MudBlazor;
    using System.Threading.Tasks;

    public class ZenvevelDocument : ComponentBase
    {
        /// <summary>
        /// SVG path markup used as the start icon of the buttons.
        /// </summary>
        private const string DownloadIcon =
            "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 12v7H5v-7H3v7c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2v-7h-2zm-6 .67l2.59-2.58L17 11.5l-5 5-5-5 1.41-1.41L11 12.67V3h2z\"/>";

        [Parameter]
        public string Width { get; set; }

        [Parameter]
        public FormDocument Item { get; set; }

        [Parameter]
        public bool CompactLayout { get; set; }

        /// <summary>
        /// Typography of the card description only; the compact layout does not show the
        /// description.
        /// </summary>
        [Parameter]
        public Typo CardDescriptionTypo { get; set; } = Typo.body2;

        [Inject]
        private IClientZenvevelService ClientZenvevelService { get; set; }

        [Inject]
        private IJSRuntime JsRuntime { get; set; }

        /// <summary>
        /// Null while loading, so the compact button drops its icon and the spinner in its content
        /// takes that place.
        /// </summary>
        private string StartIcon
        {
            get
            {
                if (_isLoading)
                {
                    return null;
                }
                return DownloadIcon;
            }
        }
        /// <summary>
        /// Adds a start margin to the caption only while the spinner sits before it, and no class
        /// otherwise.
        /// </summary>
        private string CompactButtonClass
        {
            get
            {
                if (!_isLoading)
                {
                    return string.Empty;
                }
                return "ms-2";
            }
        }

        private bool _isLoading;
        /// <summary>
        /// Filled by the capture in BuildDownloadAnchor on render and passed to the JavaScript
        /// download helper.
        /// </summary>
        private ElementReference _documentElementReference;

        private string _attributeWidth = string.Empty;

        /// <summary>
        /// Builds the inline width style once at initialization, e.g. Width "28rem" becomes "width:
        /// 28rem", and with no Width the style stays empty. A Width changed later is not picked up.
        /// </summary>
        protected override void OnInitialized()
        {
            if (Width != null)
            {
                _attributeWidth = "width: " + Width;
            }
        }

        private string _documentUrl = string.Empty;

        /// <summary>
        /// Runs as an event handler, so the render after its first await shows the loading state
        /// and the render after it completes shows the buttons again. With download true it sends
        /// the URL, the hidden div and the document name to DocumentFunctions.DownloadFile, and
        /// with false it opens the URL in a new tab through the browser's window.open.
        /// </summary>
        private async Task GetDocument(bool download)
        {
            _isLoading = true;

            // The same flag that picks the branch below also goes into the URL.
            var documentUrl = ClientZenvevelService.BuildDocumentUrl(Item.DocumentId, download);

            try
            {
                if (download)
                {
                    await JsRuntime.InvokeVoidAsync("DocumentFunctions.DownloadFile", _documentElementReference, documentUrl, Item.DocumentName);
                }
                else
                {
                    await JsRuntime.InvokeVoidAsync("open", documentUrl, "_blank");
                }
            }
            catch (Exception exception)
            {
                // A failed interop call is logged and not rethrown, so the buttons are enabled
                // again.
                Console.WriteLine(exception);
            }

            _isLoading = false;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (CompactLayout)
            {
                builder.OpenComponent<MudStack>(0);
                builder.AddComponentParameter(1, "Class", "flex-grow-1");
                builder.AddAttribute(2, "ChildContent", new RenderFragment(BuildCompactContent));
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<MudPaper>(26);
            builder.AddComponentParameter(27, "Class", "card rounded-lg");
            // The width style applies only to the card layout.
            builder.AddComponentParameter(28, "Style", _attributeWidth);
            builder.AddAttribute(29, "ChildContent", new RenderFragment(BuildCardContent));
            builder.CloseComponent();
        }

        private void BuildCompactContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudButton>(3);
            builder.AddComponentParameter(4, "Size", Size.Large);
            builder.AddComponentParameter(5, "Variant", Variant.Outlined);
            builder.AddComponentParameter(6, "StartIcon", StartIcon);
            builder.AddComponentParameter(7, "OnClick",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => GetDocument(true)));
            builder.AddComponentParameter(8, "Disabled", _isLoading);
            builder.AddComponentParameter(9, "Class", "flex-grow-1");
            builder.AddAttribute(10, "ChildContent", new RenderFragment(button =>
            {
                // While loading, the button is disabled and a small indeterminate spinner is drawn
                // before the title.
                if (_isLoading)
                {
                    button.OpenComponent<MudProgressCircular>(11);
                    button.AddComponentParameter(12, "Class", "ms-n1");
                    button.AddComponentParameter(13, "Size", Size.Small);
                    button.AddComponentParameter(14, "Indeterminate", true);
                    button.CloseComponent();
                }

                button.OpenComponent<MudText>(15);
                button.AddComponentParameter(16, "Style", "margin-top: 2px; margin-bottom: 2px;");
                button.AddComponentParameter(17, "Class", CompactButtonClass);
                button.AddComponentParameter(18, "Typo", Typo.body2);
                button.AddAttribute(19, "ChildContent", new RenderFragment(text => text.AddContent(20, Item.Title)));
                button.CloseComponent();
            }));
            builder.CloseComponent();

            // In the compact layout the hidden div follows the button and starts at sequence 22,
            // so its frames (22 to 24) stay clear of the button's.
            BuildDownloadAnchor(builder, 22);
        }

        private void BuildCardContent(RenderTreeBuilder builder)
        {
            // The overlay is always in the tree, and Visible shows it only while _isLoading is
            // true.
            builder.OpenComponent<OverlayProgressCircular>(30);
            builder.AddComponentParameter(31, "Visible", _isLoading);
            builder.CloseComponent();

            builder.OpenComponent<MudStack>(33);
            builder.AddComponentParameter(34, "Justify", Justify.SpaceBetween);
            builder.AddComponentParameter(35, "Class", "flex-grow-1 pa-4");
            builder.AddAttribute(36, "ChildContent", new RenderFragment(card =>
            {
                card.OpenComponent<MudStack>(37);
                card.AddAttribute(38, "ChildContent", new RenderFragment(texts =>
                {
                    texts.OpenComponent<MudText>(39);
                    texts.AddComponentParameter(40, "Typo", Typo.h6);
                    texts.AddComponentParameter(41, "Style", "font-weight: 500;");
                    texts.AddAttribute(42, "ChildContent", new RenderFragment(text => text.AddContent(43, Item.Title)));
                    texts.CloseComponent();

                    texts.OpenComponent<MudText>(45);
                    texts.AddComponentParameter(46, "Typo", CardDescriptionTypo);
                    texts.AddAttribute(47, "ChildContent", new RenderFragment(text => text.AddContent(48, Item.Description)));
                    texts.CloseComponent();
                }));
                card.CloseComponent();

                card.OpenComponent<MudStack>(50);
                card.AddComponentParameter(51, "Row", true);
                card.AddComponentParameter(52, "Justify", Justify.FlexEnd);
                card.AddAttribute(53, "ChildContent", new RenderFragment(buttons =>
                {
                    // Each card button uses ten sequence numbers from its start, so View takes 54
                    // to 63, Download takes 65 to 74, and the hidden div starts at 76 to stay
                    // clear of both.
                    BuildCardButton(buttons, 54, "View", false);
                    BuildCardButton(buttons, 65, "Download", true);
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();

            BuildDownloadAnchor(builder, 76);
        }

        /// <summary>
        /// Shared builder for the View and Download buttons: both show DownloadIcon and differ only
        /// in caption and in the flag handed to GetDocument. Callers must space start values at
        /// least ten apart because sequence through sequence + 9 are used.
        /// </summary>
        private void BuildCardButton(RenderTreeBuilder builder, int sequence, string caption, bool download)
        {
            builder.OpenComponent<MudButton>(sequence);
            builder.AddComponentParameter(sequence + 1, "Variant", Variant.Outlined);
            builder.AddComponentParameter(sequence + 2, "StartIcon", DownloadIcon);
            builder.AddComponentParameter(sequence + 3, "OnClick",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => GetDocument(download)));
            builder.AddComponentParameter(sequence + 4, "Disabled", _isLoading);
            builder.AddAttribute(sequence + 5, "ChildContent", new RenderFragment(content =>
            {
                content.OpenComponent<MudText>(sequence + 6);
                content.AddComponentParameter(sequence + 7, "Typo", Typo.subtitle1);
                content.AddAttribute(sequence + 8, "ChildContent", new RenderFragment(text => text.AddContent(sequence + 9, caption)));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders nothing visible and captures its element into _documentElementReference for the
        /// download helper, using sequence through sequence + 2.
        /// </summary>
        private void BuildDownloadAnchor(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "style", "display:none;");
            builder.AddElementReferenceCapture(sequence + 2, value => _documentElementReference = value);
            builder.CloseElement();
        }
    }
}
