// Stand-in for the portal's backend (not part of this project): the forms and documents tree under
// api/Zenvevel from the seed's "documents" area (root Id 1, its children the categories, then
// subcategories, then documents), a document's file, and one category's documents by date. A
// document's bytes are a one-page PDF with its title, made when it is asked for.
using System.Text;
using System.Text.RegularExpressions;
using VELREVEL.WealthAdvisor.Client.Services.Zenvevel.Documents;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Form;

namespace WealthAdvisor.Server;

public static class DocumentEndpoints
{
    public static void MapDocumentEndpoints(this IEndpointRouteBuilder app)
    {
        var api = app.MapGroup("/api/Zenvevel").RequireAuthorization();

        api.MapGet("/retrieveform", (Store store) =>
        {
            lock (store.Sync)
            {
                return store.State<List<FormTreeItemDto>>("documents").ToList();
            }
        });

        // Opened in a new tab or saved through a link, so the browser sends no X-CSRF header.
        api.MapGet("/retrievedocument/{id:int}", (int id, bool download, Store store) =>
        {
            FormTreeItemDto document;
            lock (store.Sync)
            {
                document = store.State<List<FormTreeItemDto>>("documents").FirstOrDefault(i => i.ZenvevelId == id && !i.HasChildren);
            }

            return document is null
                ? Results.NotFound()
                : Results.File(Pdf(document.Text), "application/pdf", download ? FileName(document) : null);
        }).DisableAntiforgery();

        // {category} is the category's name in lower case with its words joined by '-'; from and to
        // are whole days, both included.
        api.MapGet("/formdocuments/{category}", (string category, DateOnly? @from, DateOnly? to, Store store) =>
        {
            lock (store.Sync)
            {
                var items = store.State<List<FormTreeItemDto>>("documents");
                return (from c in items
                        where c.ParentId == 1 && string.Join('-', c.Text.ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries)) == category
                        from s in items
                        where s.ParentId == c.Id
                        from d in items
                        where d.ParentId == s.Id
                        let day = DateOnly.FromDateTime(d.LastModified ?? DateTime.MinValue)
                        where (@from is null || day >= @from) && (to is null || day <= to)
                        orderby d.LastModified descending
                        select new FormDocument
                        {
                            DocumentId = d.ZenvevelId,
                            Title = d.Text,
                            Description = d.Description,
                            Category = c.Text,
                            SubCategory = s.Text,
                            DocumentName = FileName(d)
                        }).ToList();
            }
        });
    }

    /// <summary>The name the client gives the saved file: the title's letters and digits, then the icon as extension.</summary>
    private static string FileName(FormTreeItemDto document)
        => Regex.Replace(document.Text, "[^a-zA-Z0-9]", string.Empty) + "." + document.Icon.ToLowerInvariant();

    /// <summary>A valid one-page PDF showing the title in Helvetica.</summary>
    private static byte[] Pdf(string title)
    {
        var content = $"BT /F1 20 Tf 72 720 Td ({Regex.Replace(title, @"[\\()]", @"\$0")}) Tj ET";
        string[] objects =
        [
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
            $"<< /Length {content.Length} >>\nstream\n{content}\nendstream",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
        ];
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (var i = 0; i < objects.Length; i++)
        {
            offsets.Add(pdf.Length);
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }

        var xref = pdf.Length;
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        offsets.ForEach(offset => pdf.Append($"{offset:D10} 00000 n \n"));
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        // One byte per character: anything outside ASCII becomes '?', so the offsets hold.
        return Encoding.ASCII.GetBytes(pdf.ToString());
    }
}
