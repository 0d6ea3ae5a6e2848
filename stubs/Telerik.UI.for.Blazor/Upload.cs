// Stand-in for Telerik UI for Blazor: TelerikUpload. Chosen files are checked (extension, size) and
// listed; UploadFiles() posts each waiting file on its own as multipart/form-data to SaveUrl under
// SaveField, with the form fields and headers the OnUpload handler set, then raises OnSuccess or
// OnError for that file.
using System.Net.Http.Headers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace Telerik.Blazor.Components
{
    public class UploadFileInfo
    {
        public string Id { get; set; } = "";
        public string Name { get; set; } = "";
        public long Size { get; set; }
        public string Extension { get; set; } = "";
        public int Progress { get; set; }
        public bool InvalidExtension { get; set; }
        public bool InvalidMaxFileSize { get; set; }
        /// <summary>
        /// Always false here, because this stub has no MinFileSize, unlike Telerik, which sets it
        /// for files smaller than MinFileSize.
        /// </summary>
        public bool InvalidMinFileSize { get; set; }
    }

    public class UploadCancelableEventArgs { public bool IsCancelled { get; set; } }

    public class UploadEventArgs : UploadCancelableEventArgs
    {
        public List<UploadFileInfo> Files { get; set; } = new();
        public Dictionary<string, object> RequestData { get; set; } = new();
        public Dictionary<string, object> RequestHeaders { get; set; } = new();
    }

    public class UploadSelectEventArgs : UploadCancelableEventArgs { public List<UploadFileInfo> Files { get; set; } = new(); }
    public class UploadClearEventArgs : UploadCancelableEventArgs { public List<UploadFileInfo> Files { get; set; } = new(); }
    public class UploadCancelEventArgs : UploadCancelableEventArgs { public List<UploadFileInfo> Files { get; set; } = new(); }
    public class UploadSuccessEventArgs { public List<UploadFileInfo> Files { get; set; } = new(); }
    public class UploadErrorEventArgs { public List<UploadFileInfo> Files { get; set; } = new(); }
    public class UploadProgressEventArgs
    {
        public List<UploadFileInfo> Files { get; set; } = new();
        public int Progress { get; set; }
    }

    public class TelerikUpload : ComponentBase
    {
        enum State { Selected, Uploading, Uploaded, Failed }

        sealed class Entry(IBrowserFile file, UploadFileInfo info, int batch)
        {
            public IBrowserFile File { get; } = file;
            public UploadFileInfo Info { get; } = info;
            public int Batch { get; } = batch;
            public State State { get; set; }
            public CancellationTokenSource? Cancel { get; set; }
        }

        [Inject] NavigationManager Navigation { get; set; } = default!;
        [Parameter] public string? SaveUrl { get; set; }
        [Parameter] public string SaveField { get; set; } = "files";
        [Parameter] public bool AutoUpload { get; set; } = true;
        [Parameter] public List<string>? AllowedExtensions { get; set; }
        [Parameter] public long? MaxFileSize { get; set; }
        [Parameter] public string? Class { get; set; }
        [Parameter] public EventCallback<UploadSelectEventArgs> OnSelect { get; set; }
        [Parameter] public EventCallback<UploadEventArgs> OnUpload { get; set; }
        [Parameter] public EventCallback<UploadEventArgs> OnRemove { get; set; }
        [Parameter] public EventCallback<UploadClearEventArgs> OnClear { get; set; }
        [Parameter] public EventCallback<UploadCancelEventArgs> OnCancel { get; set; }
        [Parameter] public EventCallback<UploadProgressEventArgs> OnProgress { get; set; }
        [Parameter] public EventCallback<UploadSuccessEventArgs> OnSuccess { get; set; }
        [Parameter] public EventCallback<UploadErrorEventArgs> OnError { get; set; }

        readonly List<Entry> _files = new();
        readonly List<string> _rejected = new();
        // Each choice of files gets its own (later hidden) file input, so earlier choices stay readable.
        int _batch;

        async Task Choose(InputFileChangeEventArgs e)
        {
            // The batch number moves on only after its files are kept: the OnSelect handler's re-render
            // must still show this batch's input, or the chosen files can no longer be read.
            var batch = _batch;
            var entries = e.GetMultipleFiles(int.MaxValue).Select(f => new Entry(f, Check(f), batch)).ToList();
            var args = new UploadSelectEventArgs { Files = entries.Select(x => x.Info).ToList() };
            await OnSelect.InvokeAsync(args);
            _rejected.Clear();
            if (args.IsCancelled) return;
            foreach (var entry in entries)
            {
                var i = entry.Info;
                if (!i.InvalidExtension && !i.InvalidMaxFileSize && !i.InvalidMinFileSize) _files.Add(entry);
                else _rejected.Add($"{i.Name}: " + (i.InvalidExtension ? "file type not allowed" : "file too large"));
            }
            _batch++;
            if (AutoUpload) UploadFiles();
        }

        UploadFileInfo Check(IBrowserFile file)
        {
            var ext = Path.GetExtension(file.Name);
            static string Dot(string x) => x.StartsWith('.') ? x : "." + x;
            return new UploadFileInfo
            {
                Id = Guid.NewGuid().ToString("N"),
                Name = file.Name,
                Size = file.Size,
                Extension = ext,
                InvalidExtension = AllowedExtensions is { Count: > 0 } && !AllowedExtensions.Any(a => string.Equals(Dot(a), ext, StringComparison.OrdinalIgnoreCase)),
                InvalidMaxFileSize = file.Size > MaxFileSize,
            };
        }

        /// <summary>
        /// The entry is only dropped from the list and no request is sent, unlike Telerik, which
        /// posts the file name to RemoveUrl when one is set.
        /// </summary>
        async Task Remove(Entry entry)
        {
            var args = new UploadEventArgs { Files = [entry.Info] };
            await OnRemove.InvokeAsync(args);
            if (!args.IsCancelled) _files.Remove(entry);
        }

        async Task Clear()
        {
            var clearable = _files.Where(f => f.State != State.Uploading).ToList();
            var args = new UploadClearEventArgs { Files = clearable.Select(f => f.Info).ToList() };
            await OnClear.InvokeAsync(args);
            if (!args.IsCancelled) _files.RemoveAll(clearable.Contains);
        }

        async Task CancelUpload(Entry entry)
        {
            var args = new UploadCancelEventArgs { Files = [entry.Info] };
            await OnCancel.InvokeAsync(args);
            if (!args.IsCancelled) entry.Cancel?.Cancel();
        }

        // Starts sending every file that waits; returns at once, like the component it stands in for.
        public void UploadFiles() => _ = InvokeAsync(async () =>
        {
            foreach (var entry in _files.Where(f => f.State is State.Selected or State.Failed).ToList())
                await UploadOne(entry);
        });

        async Task UploadOne(Entry entry)
        {
            var files = new List<UploadFileInfo> { entry.Info };
            var args = new UploadEventArgs { Files = files };
            await OnUpload.InvokeAsync(args);
            if (args.IsCancelled) return;
            entry.State = State.Uploading;
            entry.Cancel = new CancellationTokenSource();
            entry.Info.Progress = 0;
            StateHasChanged();
            // Progress is reported only at 0 here and at 100 on success, unlike Telerik, which
            // raises OnProgress with growing percentages while the file is sent.
            await OnProgress.InvokeAsync(new UploadProgressEventArgs { Files = files, Progress = 0 });
            bool ok;
            try
            {
                using var http = new HttpClient();
                using var content = new MultipartFormDataContent();
                foreach (var (key, value) in args.RequestData) content.Add(new StringContent(value?.ToString() ?? ""), key);
                var file = new StreamContent(entry.File.OpenReadStream(MaxFileSize ?? long.MaxValue, entry.Cancel.Token));
                if (MediaTypeHeaderValue.TryParse(entry.File.ContentType, out var type)) file.Headers.ContentType = type;
                content.Add(file, SaveField, entry.File.Name);
                using var request = new HttpRequestMessage(HttpMethod.Post, new Uri(new Uri(Navigation.BaseUri), SaveUrl ?? ""));
                request.Content = content;
                foreach (var (key, value) in args.RequestHeaders) request.Headers.TryAddWithoutValidation(key, value?.ToString());
                using var response = await http.SendAsync(request, entry.Cancel.Token);
                ok = response.IsSuccessStatusCode;
            }
            catch (OperationCanceledException) when (entry.Cancel.IsCancellationRequested)
            {
                entry.State = State.Selected;
                StateHasChanged();
                return;
            }
            catch (Exception) { ok = false; }
            entry.State = ok ? State.Uploaded : State.Failed;
            if (ok)
            {
                entry.Info.Progress = 100;
                await OnProgress.InvokeAsync(new UploadProgressEventArgs { Files = files, Progress = 100 });
                await OnSuccess.InvokeAsync(new UploadSuccessEventArgs { Files = files });
            }
            else await OnError.InvokeAsync(new UploadErrorEventArgs { Files = files });
            StateHasChanged();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "k-upload " + Class);
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "k-dropzone");
            var accept = AllowedExtensions is { Count: > 0 } ? string.Join(",", AllowedExtensions) : null;
            foreach (var batch in _files.Select(f => f.Batch).Append(_batch).Distinct())
            {
                builder.OpenComponent<InputFile>(4);
                builder.SetKey(batch);
                builder.AddComponentParameter(5, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, Choose));
                builder.AddAttribute(6, "multiple", true);
                builder.AddAttribute(7, "accept", accept);
                builder.AddAttribute(8, "style", batch == _batch ? null : "display:none");
                builder.CloseComponent();
            }
            builder.CloseElement();

            foreach (var message in _rejected)
            {
                builder.OpenElement(9, "div");
                builder.AddAttribute(10, "class", "k-upload-status k-text-error");
                builder.AddAttribute(11, "style", "color:#c62828;");
                builder.AddContent(12, message);
                builder.CloseElement();
            }

            if (_files.Count > 0)
            {
                builder.OpenElement(13, "ul");
                builder.AddAttribute(14, "class", "k-upload-files");
                builder.AddAttribute(15, "style", "list-style:none;margin:4px 0;padding:0;");
                foreach (var entry in _files)
                {
                    builder.OpenElement(16, "li");
                    builder.AddAttribute(17, "class", "k-file");
                    builder.AddContent(18, $"{entry.Info.Name} ({Math.Max(1, entry.Info.Size / 1024)} KB) ");
                    builder.OpenElement(19, "span");
                    builder.AddAttribute(20, "class", "k-file-state");
                    builder.AddContent(21, entry.State switch
                    {
                        State.Uploading => "uploading…", State.Uploaded => "uploaded", State.Failed => "upload failed", _ => ""
                    });
                    builder.CloseElement();
                    builder.OpenElement(22, "button");
                    builder.AddAttribute(23, "type", "button");
                    builder.AddAttribute(24, "class", "k-button k-upload-action");
                    builder.AddAttribute(25, "style", "margin-left:6px;");
                    var uploading = entry.State == State.Uploading;
                    builder.AddAttribute(26, "title", uploading ? "Cancel" : "Remove");
                    builder.AddAttribute(27, "onclick", EventCallback.Factory.Create(this, () => uploading ? CancelUpload(entry) : Remove(entry)));
                    builder.AddContent(28, "\u00D7");
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
            }

            if (!AutoUpload && _files.Any(f => f.State is State.Selected or State.Failed))
            {
                builder.OpenElement(29, "div");
                builder.AddAttribute(30, "class", "k-actions");
                builder.OpenElement(31, "button");
                builder.AddAttribute(32, "type", "button");
                builder.AddAttribute(33, "class", "k-button k-clear-selected");
                builder.AddAttribute(34, "onclick", EventCallback.Factory.Create(this, Clear));
                builder.AddContent(35, "Clear");
                builder.CloseElement();
                builder.OpenElement(36, "button");
                builder.AddAttribute(37, "type", "button");
                builder.AddAttribute(38, "class", "k-button k-button-solid-primary k-upload-selected");
                builder.AddAttribute(39, "style", "margin-left:6px;");
                builder.AddAttribute(40, "onclick", EventCallback.Factory.Create(this, UploadFiles));
                builder.AddContent(41, "Upload");
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }
}
