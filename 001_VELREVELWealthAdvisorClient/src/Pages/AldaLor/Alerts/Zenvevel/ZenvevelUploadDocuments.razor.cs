/*
 * Renders a drag-and-drop file picker that collects browser files up to a limit and reports each
 * accepted file to the parent. A MudFileUpload draws an invisible input stretched over a MudPaper
 * zone, and that input receives both drops and clicks. OnInputFileChanged appends accepted files
 * to the private list and raises OnFilesChanged once per file. The list's count drives the
 * disabled states, the shaded background and the prompt text, while drag events swap the zone's
 * CSS class. Clear empties the list, raises OnClear and re-renders after a short pause.
 */
using VELREVEL.WealthAdvisor.Client.Services.Zenvevel;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Alerts.Zenvevel;

public class ZenvevelUploadDocuments : ComponentBase
{
    [Inject]
    private ISnackbar Snackbar { get; set; }

    [Inject]
    private IClientZenvevelService ClientZenvevelService { get; set; }

    [Parameter]
    public int TicketId { get; set; }

    [Parameter]
    public int MaxFiles { get; set; } = 10;

    /// <summary>
    /// Raised once for each file added, not once per selection.
    /// </summary>
    [Parameter]
    public EventCallback<IBrowserFile> OnFilesChanged { get; set; }

    [Parameter]
    public EventCallback OnClear { get; set; }

    /// <summary>
    /// Read on every render of the activator zone and swapped by the drag handlers, so the
    /// highlight appears only after a re-render.
    /// </summary>
    private string _dragClass = DefaultDragClass;
    /// <summary>
    /// The only record of chosen files. Its Count decides the disabled states, the shading and the
    /// prompt, and only Clear empties it.
    /// </summary>
    private readonly IList<IBrowserFile> _files = new List<IBrowserFile>();
    /// <summary>
    /// Joined with ", " and used both as the input's Accept filter and as the visible list of
    /// allowed extensions.
    /// </summary>
    private readonly string _allowedFileExtensions = string.Join(", ", ZenvevelServices.AllowedFileExtensions);
    private const string DefaultDragClass = "relative rounded-lg border-2 border-dashed pa-4 pt-2 mt-4 mud-width-full mud-height-full z-10";

    /// <summary>
    /// The sequence numbers are fixed per source position so Blazor's diff can match frames between
    /// renders. Keep each one unique and constant when editing.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudFileUpload<IReadOnlyList<IBrowserFile>>>(0);
        builder.AddAttribute(1, "AppendMultipleFiles", true);
        builder.AddAttribute(2, "OnFilesChanged", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, OnInputFileChanged));
        builder.AddAttribute(3, "Hidden", false);
        builder.AddAttribute(4, "Accept", _allowedFileExtensions);
        builder.AddAttribute(5, "MaximumFileCount", MaxFiles);
        // Disabled exactly when the held count reaches MaxFiles, matching the shading and the "Max
        // Files Reached" text.
        builder.AddAttribute(6, "Disabled", _files.Count >= MaxFiles);
        builder.AddAttribute(7, "InputClass", "absolute mud-width-full mud-height-full overflow-hidden z-20");
        // The transparent input, made absolute and placed at z-20 by InputClass, covers the paper
        // so clicks and drops reach it while the paper below stays visible.
        builder.AddAttribute(8, "InputStyle", "opacity:0");
        builder.AddAttribute(9, "ondragenter", EventCallback.Factory.Create<DragEventArgs>(this, SetDragClass));
        builder.AddAttribute(10, "ondragleave", EventCallback.Factory.Create<DragEventArgs>(this, ClearDragClass));
        builder.AddAttribute(11, "ondragend", EventCallback.Factory.Create<DragEventArgs>(this, ClearDragClass));
        builder.AddAttribute(12, "ActivatorContent", (RenderFragment)(zone =>
        {
            zone.OpenComponent<MudPaper>(13);
            zone.AddAttribute(14, "Height", "150px");
            zone.AddAttribute(15, "Outlined", true);
            zone.AddAttribute(16, "Class", _dragClass);
            zone.AddAttribute(17, "Style", FileDropZoneStyle);
            zone.AddAttribute(18, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<MudText>(19);
                paper.AddAttribute(20, "Typo", Typo.subtitle1);
                paper.AddAttribute(21, "ChildContent", (RenderFragment)(text => text.AddContent(22, FileDropZoneText)));
                paper.CloseComponent();

                // One chip per held file, in the order the files were added. FileNames builds a
                // fresh list on every render.
                foreach (var name in FileNames)
                {
                    paper.OpenComponent<MudChip<string>>(23);
                    paper.AddAttribute(24, "Color", Color.Dark);
                    paper.AddAttribute(25, "Text", name);
                    paper.AddAttribute(26, "Size", Size.Small);
                    paper.CloseComponent();
                }
            }));
            zone.CloseComponent();

            zone.OpenComponent<MudStack>(28);
            zone.AddAttribute(29, "Spacing", 1);
            zone.AddAttribute(30, "Class", "pt-1");
            zone.AddAttribute(31, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudText>(32);
                stack.AddAttribute(33, "Typo", Typo.button);
                stack.AddAttribute(34, "ChildContent", (RenderFragment)(text => text.AddContent(35, $"Max Files: {MaxFiles}, Max Size: 30MB")));
                stack.CloseComponent();

                stack.OpenComponent<MudText>(37);
                stack.AddAttribute(38, "Typo", Typo.button);
                stack.AddAttribute(39, "ChildContent", (RenderFragment)(text => text.AddContent(40, "Allowed Extensions: " + _allowedFileExtensions)));
                stack.CloseComponent();
            }));
            zone.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudToolBar>(42);
        builder.AddAttribute(43, "Gutters", false);
        // At z-30 the toolbar sits above the z-20 input, so the Clear button stays clickable.
        builder.AddAttribute(44, "Class", "relative d-flex justify-end gap-4 z-30");
        builder.AddAttribute(45, "ChildContent", (RenderFragment)(toolbar =>
        {
            toolbar.OpenComponent<MudButton>(46);
            toolbar.AddAttribute(47, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Clear));
            toolbar.AddAttribute(48, "Color", Color.Error);
            toolbar.AddAttribute(49, "Disabled", _files.Count == 0);
            toolbar.AddAttribute(50, "Variant", Variant.Filled);
            toolbar.AddAttribute(51, "ChildContent", (RenderFragment)(button => button.AddContent(52, "Clear")));
            toolbar.CloseComponent();
        }));
        builder.CloseComponent();
    }

    #region private methods

    /// <summary>
    /// The grey background is appended only when the limit is reached.
    /// </summary>
    private string FileDropZoneStyle => $"padding-top: 8px !important;{(_files.Count >= MaxFiles ? " background-color: rgba(0, 0, 0, 0.118);" : string.Empty)}";

    /// <summary>
    /// The highlight is removed on drag leave, on drag end, when files change, and by Clear.
    /// </summary>
    private void SetDragClass() => _dragClass = $"{DefaultDragClass} mud-border-primary";

    private void ClearDragClass() => _dragClass = DefaultDragClass;

    private IList<string> FileNames => _files.Select(x => x.Name).ToList();

    private string FileDropZoneText => _files.Count >= MaxFiles ? "Max Files Reached" : "Drag and drop documents here or click.";

    private async Task Clear()
    {
        // The list is emptied before OnClear fires, so the counts are already zero when the parent
        // is notified.
        _files.Clear();
        ClearDragClass();
        await OnClear.InvokeAsync();

        // In order for the MudFileUpload component to be cleared, we need to wait for the next frame
        await Task.Delay(100);

        StateHasChanged();
    }

    private async Task OnInputFileChanged(InputFileChangeEventArgs e)
    {
        // Resets the drag highlight after a drop, since the highlight was set on drag enter.
        ClearDragClass();
        // GetMultipleFiles throws if more than MaxFiles arrive at once; of those, only as many as
        // the files already held leave room for are kept.
        foreach (var file in e.GetMultipleFiles(MaxFiles).Take(MaxFiles - _files.Count).ToList())
        {
            // With MaxFiles at 10 and 7 files held, a drop of 5 keeps the first 3. Each file is
            // added and then announced, awaiting the parent before the next.
            _files.Add(file);
            await OnFilesChanged.InvokeAsync(file);
        }
    }
    #endregion
}
